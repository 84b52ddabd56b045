/*
 * Runs a configured sequence of sub-attack steps in order, once per StartAttack call. Each step
 * either starts and the sequence moves straight on, or gets ContinueAttackLoop as its completion
 * callback so the sequence resumes only when that step reports back. Damagables reported to
 * ContinueAttackLoop go into one shared list. After the last step the object is handed back to the
 * game pool under the name given at start, and that list goes to the caller's callback. The two
 * StartAttack overloads differ only in whether steps aim with live transforms or with fixed
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.Attacks
{
    public class BaseAttack : MonoBehaviour
    {
        /// <summary>
        /// subAttacks and skipWaitingSubAttack are read with the same index, so entry i of the flag
        /// array decides whether step i is waited on.
        /// </summary>
        [SerializeField]
        private BaseSubAttack[] subAttacks;
        [SerializeField]
        private bool[] skipWaitingSubAttack;

        private Transform attackerTr;
        private Transform attackableTr;
        private Vector3 attackerPosition;
        private Vector3 attackablePosition;
        private bool viaTransforms;
        /// <summary>
        /// Index of the current step; the StartAttack overloads set it to -1 so the first increment
        /// in AttackLoop lands on step 0.
        /// </summary>
        private int index;
        private float speedCoef = 1;
        private Callbacks.DamagablesCallback AttackComplitedCallback;
        private ActorModel cachedAttackerModel;


        /// <summary>
        /// Collects (damagable, attack type) pairs from every step that reports back through
        /// ContinueAttackLoop, across the whole sequence.
        /// </summary>
        private List<KeyValuePair<DamagableComponent, AttackType>> damagables = new List<KeyValuePair<DamagableComponent, AttackType>>();
        private Vector3 initialRotation;
        private Vector3 imageOffset;
        private string attackPullableName;

        private void Awake()
        {
            // The loop stops on the length of skipWaitingSubAttack but also indexes subAttacks
            // with the same index, so both arrays need one entry per step; a mismatch is only
            // logged here, not corrected.
            if(subAttacks.Length != skipWaitingSubAttack.Length)
            {
                Logger.Log(LogMode.Error, LoggerLogType.AttackSetup, "incorrect attack setup! " + gameObject.name);
            }
        }

        public void StartAttack(ActorModel _attackerModel, string _attackName, Transform _attackerTr, Transform _attackableTr, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback AttackComplitedCallback, float _speedCoef = 1)
        {
            cachedAttackerModel = _attackerModel;
            attackPullableName = _attackName;
            attackerTr = _attackerTr;
            attackableTr = _attackableTr;
            speedCoef = _speedCoef;
            this.AttackComplitedCallback = AttackComplitedCallback;
            initialRotation = _initialRotation;
            imageOffset = _imageOffset;
            viaTransforms = true;
            index = -1;
            AttackLoop();
            damagables.Clear();
        }

        public void StartAttack(ActorModel _attackerModel, string _attackName, Vector3 _attackerPosition, Vector3 _attackablePosition, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback AttackComplitedCallback, float _speedCoef = 1)
        {
            cachedAttackerModel = _attackerModel;
            attackPullableName = _attackName;
            attackerPosition = _attackerPosition;
            attackablePosition = _attackablePosition;
            speedCoef = _speedCoef;
            this.AttackComplitedCallback = AttackComplitedCallback;
            initialRotation = _initialRotation;
            imageOffset = _imageOffset;
            viaTransforms = false;
            index = -1;
            AttackLoop();
            damagables.Clear();
        }

        protected void AttackLoop()
        {
            // Example with three steps: index becomes 0, 1 and 2 on successive calls, and the
            // fourth call sees 3 >= 3 and finishes.
            index++;
            if (skipWaitingSubAttack.Length <= index)
            {
                // The pool return happens before the completion callback runs, and the callback
                // receives the list gathered so far.
                ReturnToPull();
                if(AttackComplitedCallback != null)
                {
                    AttackComplitedCallback(damagables);
                }
                return;
            }

            if (viaTransforms)
            {
                if (skipWaitingSubAttack[index])
                {
                    // A step that is not waited on gets a null callback, so anything it hits is
                    // not collected; the loop recurses at once, so consecutive such steps all
                    // start in the same call.
                    subAttacks[index].StartSubAttack(cachedAttackerModel, attackerTr, attackableTr, speedCoef, initialRotation, imageOffset, null);
                    AttackLoop();
                }
                else
                {
                    // Here the loop pauses; it resumes only when this sub-attack invokes
                    // ContinueAttackLoop.
                    subAttacks[index].StartSubAttack(cachedAttackerModel, attackerTr, attackableTr, speedCoef, initialRotation, imageOffset, ContinueAttackLoop);
                }
            }
            else
            {
                if (skipWaitingSubAttack[index])
                {
                    subAttacks[index].StartSubAttack(cachedAttackerModel, attackerPosition, attackablePosition, speedCoef, initialRotation, imageOffset, null);
                    AttackLoop();
                }
                else
                {
                    subAttacks[index].StartSubAttack(cachedAttackerModel, attackerPosition, attackablePosition, speedCoef, initialRotation, imageOffset, ContinueAttackLoop);
                }
            }
        }

        protected void ContinueAttackLoop(List<KeyValuePair<DamagableComponent, AttackType>> _damagablesEffected)
        {
            // A step may report null (BaseSubAttack's own completion does), which simply adds
            // nothing.
            if(_damagablesEffected != null)
            {
                damagables.AddRange(_damagablesEffected);
            }

            AttackLoop();
        }

        private void ReturnToPull()
        {
            // With no pool name given, the object is left as it is rather than returned to the
            // pool.
            if(string.IsNullOrEmpty(attackPullableName))
            {
                return;
            }

            GameManager.Instance.GamePool.ReturnPoolable(attackPullableName, gameObject);
        }
    }
}
