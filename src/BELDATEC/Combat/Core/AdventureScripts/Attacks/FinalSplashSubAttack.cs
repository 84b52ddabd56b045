/*
 * A final attack step that places itself on the target, passes control to the inherited
 * StartSubAttack, and on completion reports the damagables found within the attacker model's
 * splash range of the target as splash hits. Started with a transform, it measures from that
 * transform's position at completion time; started with positions, it uses the stored destination.
 * Completion re-parents and hides the object without resetting its local position.
 */
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.Attacks
{
    public class FinalSplashSubAttack : ImageSwitchingSubAttack
    {
        /// <summary>
        /// Falls back to the stored destination when attackableTr is null, which covers the
        /// position overload and a target transform destroyed in the meantime, since a destroyed
        /// Unity object compares equal to null.
        /// </summary>
        private Vector3 CurrentDestinationPosition
        {
            get
            {
                if(attackableTr != null)
                {
                    return attackableTr.position;
                }

                return destinationPosition;
            }
        }

        protected Transform attackableTr;
        protected ActorModel model;
        private Vector3 destinationPosition;

        public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
        {
            // Bailing out here still reports back with no damagables, so a BaseAttack waiting on
            // this step can continue.
            if(base.gameObject == null || _attackableTr == null)
            {
                if(callback != null)
                {
                    callback(null);
                }
                ReturnToParent();
                return;
            }

            base.gameObject.SetActive(true);
            attackableTr = _attackableTr;
            destinationPosition = attackableTr.position;
            model = _attackerModel;
            // Takes the local position of the target's first child and uses it as this object's
            // own local position.
            if(_attackableTr != null && _attackableTr.GetChild(0) != null)
            {
                cachedTr.localPosition = _attackableTr.GetChild(0).localPosition;
            }
            
            base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset, callback);
        }

        public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
        {
            base.gameObject.SetActive(true);
            attackableTr = null;
            model = _attackerModel;
            // The position overload places the object at the target's world position and clears
            // attackableTr, so completion measures from destinationPosition.
            cachedTr.position = _attackablePosition;
            destinationPosition = _attackablePosition;
            base.StartSubAttack(_attackerModel, _attackerPosition, _attackablePosition, _speedCoef, _initialRotation, _imageOffset, callback);
        }

        protected override void CompleteAttackProcess()
        {
            if(CompleteCallbackAction != null)
            {
                // SplashRange is passed squared, so a range of 3 is handed over as 9; every
                // returned pair is tagged AttackType.Splash.
                CompleteCallbackAction(GameManager.Instance.DamagablesHolder.GetDamagablesInRange(CurrentDestinationPosition, model.groupAttackId, model.SplashRange * model.SplashRange, AttackType.Splash));
            }
            ReturnToParent();
        }

        private void ReturnToParent()
        {
            cachedTr.SetParent(cachedParent);
            base.gameObject.SetActive(false);
        }
    }
}
