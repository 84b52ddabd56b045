/*
 * A missile variant that also drives an Animator. Each Setup fires the Reset trigger again, runs
 * the base setup, then clears the rotation that setup may have applied. Each direction change
 * picks the left, right or down animation from the x component of the move direction. Start is
 * left empty, so the lifetime timer comes only from Setup.
 */
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.Attacks
{
    public class BossGuardMissleAttack : MissleAttack
    {
        private const int DIR_LEFT = 0;
        private const int DIR_RIGHT = 1;
        private const int DIR_DOWN = 2;

        [SerializeField]
        private Animator animator;
        string ANIMATOR_DIRECTION_PARAM = "Direction";
        string ANIMATOR_RESET_PARAM = "Reset";

        protected override void Start()
        {
            //need no invoke
        }

        public override void Setup(Vector3 _moveDirection, float _lifetime, float _speed)
        {
            ResetTrigger();
            // The base Setup gives a reused pooled missile a new timer each time it is set up,
            // using the given lifetime.
            base.Setup(_moveDirection, _lifetime, _speed);
            CachedTransform.rotation = Quaternion.identity;
        }

        public override void Setup(Vector3 initialPosition, Quaternion _rotation, float _lifetime, float _speed, float _damage)
        {
            ResetTrigger();
            base.Setup(initialPosition, _rotation, _lifetime, _speed, _damage);
            CachedTransform.rotation = Quaternion.identity;
        }

        private void ResetTrigger()
        {
            // Clearing before setting drops any still-pending Reset trigger, so one fresh trigger
            // is queued.
            animator.ResetTrigger(ANIMATOR_RESET_PARAM);
            animator.SetTrigger(ANIMATOR_RESET_PARAM);
        }

        public override void SetMoveDirection(Vector3 _moveDirection)
        {
            base.SetMoveDirection(_moveDirection);
            int direction = DIR_DOWN;
            // x must pass ±0.01 to count as sideways: -0.5 gives left, while 0.005 falls in the
            // dead band and gives down.
            if(_moveDirection.x < -0.01f)
            {
                direction = DIR_LEFT;
            }
            else if(_moveDirection.x > 0.01f)
            {
                direction = DIR_RIGHT;
            }
            animator.SetInteger(ANIMATOR_DIRECTION_PARAM, direction);
        }
    }
}
