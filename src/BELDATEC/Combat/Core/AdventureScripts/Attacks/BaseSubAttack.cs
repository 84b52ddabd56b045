/*
 * One visual and audio step of an attack. Awake records the parent and parks the object inactive
 * until StartSubAttack. StartSubAttack stores the callback, can rotate the object to face the
 * target, then activates it and runs a coroutine. On completion it reports to the stored callback,
 * goes back under its original parent at zero local position and deactivates. The base coroutine
 * plays one random clip, waits a frame and completes with a null damagables list; subclasses can
 * override the coroutine and completion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BELDATEC.Combat.Core.AdventureScripts.Attacks
{
    public class BaseSubAttack : MonoBehaviour
    {
        [SerializeField]
        protected Image image;

        [SerializeField]
        protected List<AudioClip> soundsToPlay;

        protected Callbacks.DamagablesCallback CompleteCallbackAction;
        /// <summary>
        /// cachedParent is captured in Awake so completion can re-parent the object after anything
        /// moved it elsewhere.
        /// </summary>
        protected Transform cachedTr;
        protected Transform cachedParent;

        [SerializeField]
        protected float speedCoef = 1;
        [SerializeField]
        protected bool ApplyRotation = true;
        [SerializeField]
        protected Vector3 imageDirection = new Vector3(0, 1, 0);

        protected virtual void Awake()
        {
            // Deactivating here keeps the object hidden until a StartSubAttack call switches it
            // on.
            cachedTr = transform;
            cachedParent = cachedTr.parent;
            gameObject.SetActive(false);
        }

        public virtual void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
        {
            CompleteCallbackAction = callback;
            // A missing attacker or target completes at once, which still invokes the callback so
            // a waiting BaseAttack carries on; nothing is shown and no coroutine starts.
            if(_attackerTr == null)
            {
                CompleteAttackProcess();
                return;
            }

            if(_attackableTr == null)
            {
                CompleteAttackProcess();
                return;
            }

            if (ApplyRotation)
            {
                // The angle comes from the attacker-to-target vector measured against
                // imageDirection, the art's forward axis, which defaults to up.
                cachedTr.localEulerAngles = VectorNormalizer.VectorRotationZOnly((_attackableTr.position - _attackerTr.position), imageDirection);
            }
            CompleteCallbackAction = callback;
            speedCoef = _speedCoef;
            gameObject.SetActive(true);
            // Activation must come first, because Unity cannot start a coroutine on an inactive
            // object.
            StartCoroutine(StartSubAttackProcess());
        }

        public virtual void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
        {
            // This overload has no missing-target case, so it always activates and starts the
            // coroutine.
            if (ApplyRotation)
            {
                cachedTr.localEulerAngles = VectorNormalizer.VectorRotationZOnly((_attackablePosition - _attackerPosition), imageDirection);
            }
            CompleteCallbackAction = callback;
            speedCoef = _speedCoef;
            gameObject.SetActive(true);
            StartCoroutine(StartSubAttackProcess());
        }

        protected virtual System.Collections.IEnumerator StartSubAttackProcess()
        {
            PlaySound();
            yield return null;
            CompleteAttackProcess();
        }

        protected virtual void CompleteAttackProcess()
        {
            if(CompleteCallbackAction != null)
            {
                // The callback runs before the reset and deactivation below.
                CompleteCallbackAction(null);
            }
            cachedTr.SetParent(cachedParent);
            cachedTr.localPosition = Vector3.zero;
            gameObject.SetActive(false);
        }

        protected virtual void PlaySound()
        {
            if(soundsToPlay != null && soundsToPlay.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so the index stays
                // within 0..Count-1.
                SoundsPlayer.Instance.PlaySound(soundsToPlay[Random.Range(0, soundsToPlay.Count)]);
            }
        }
    }
}
