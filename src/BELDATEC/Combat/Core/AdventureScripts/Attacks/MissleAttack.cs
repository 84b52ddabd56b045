/*
 * A straight-flying projectile kept in the game pool. After Setup it moves its RectTransform each
 * frame along its move direction at speedPixelPerSecond. It returns itself to the pool under its
 * object name when the lifetime timer fires. Setup either takes the direction directly or derives
 * it from a rotation, and each call restarts the timer. Touching an object tagged Player whose
 * damagable group differs from attackGroup applies damage, and the missile keeps flying
 * afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BELDATEC.Combat.Core.AdventureScripts.Attacks
{
    public class MissleAttack : MonoBehaviour
    {
        [SerializeField]
        private Vector3 angleOffset;
        [SerializeField]
        private AttackGroupId attackGroup;
        [SerializeField]
        private RectTransform cachedTr;
        [SerializeField]
        private float lifeTime = 5;
        [SerializeField]
        private float speedPixelPerSecond = 192;
        [SerializeField]
        private float damage = -20;

        /// <summary>
        /// Not normalized anywhere here, so its length scales the speed: (2,0,0) at 192 moves 384
        /// units per second.
        /// </summary>
        private Vector3 moveDiretion = Vector3.one;
        /// <summary>
        /// Keeps Update from moving the missile until a Setup call clears it; nothing here sets it
        /// back to true.
        /// </summary>
        private bool needActivation = true;

        public RectTransform CachedTransform
        {
            get
            {
                return cachedTr;
            }
        }
        public float Damage
        {
            get
            {
                return damage;
            }
        }

        public AttackGroupId AttackGroupId
        {
            get
            {
                return attackGroup;
            }
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, which fills
        /// cachedTr automatically.
        /// </summary>
        private void Reset() 
        {
            cachedTr = GetComponent<RectTransform>();
        }

        protected virtual void Start()
        {
            // Cancelling first leaves a single pending timer even if Setup already scheduled one;
            // the delay is whatever lifeTime holds by then.
            CancelInvoke("DestroyInTime");
            Invoke("DestroyInTime", lifeTime);
        }

        protected void DestroyInTime()
        {
            //pool return

            GameManager.Instance.GamePool.ReturnPoolable(gameObject.name, gameObject);
        }

        private void Update()
        {
            if(needActivation)
            {
                return;
            }

            // Movement is in local space and frame-rate independent through Time.deltaTime.
            cachedTr.localPosition += speedPixelPerSecond * Time.deltaTime * moveDiretion;
        }

        public void OnTriggerEnter2D(Collider2D _collision)
        {
            // Only objects tagged Player are considered, and within those only damagables from a
            // different attack group take damage.
            if("Player".Equals(_collision.tag))
            {
                var entity = _collision.GetComponent<DamagableComponent>();
                if(entity.GroupId != AttackGroupId)
                {
                    ApplyDamageToDamagable(entity);
                }
            }
        }
        public void OnCollisionEnter2D(Collision2D _collision)
        {
            if("Player".Equals(_collision.gameObject.tag))
            {
                var entity = _collision.gameObject.GetComponent<DamagableComponent>();
                if(entity.GroupId != AttackGroupId)
                {
                    ApplyDamageToDamagable(entity);
                }
            }
        }

        public virtual void ApplyDamageTo(BaseActor actorCollided, DamagableComponent damagable)
        {
            damagable.ReceiveDamage(damage, null);
        }

        public virtual void SetMoveDirection(Vector3 _moveDirection)
        {
            moveDiretion = _moveDirection;
        }

        public virtual void Setup(Vector3 _moveDirection, float _lifetime, float _speed)
        {
            needActivation = false;
            SetMoveDirection(_moveDirection);
            lifeTime = _lifetime;
            speedPixelPerSecond = _speed;
            CancelInvoke("DestroyInTime");
            Invoke("DestroyInTime", lifeTime);
        }
        public virtual void Setup(Vector3 initialPosition, Quaternion _rotation, float _lifetime, float _speed, float _damage)
        {
            needActivation = false;
            cachedTr.position = initialPosition;
            SetMoveDirection(GetMoveDirection(_rotation));
            // angleOffset only turns the sprite; the move direction above was computed from the
            // rotation without the offset.
            CachedTransform.eulerAngles = _rotation.eulerAngles + angleOffset; 
            lifeTime = _lifetime;
            speedPixelPerSecond = _speed;
            damage = _damage;
            CancelInvoke("DestroyInTime");
            Invoke("DestroyInTime", lifeTime);
        }

        protected virtual void ApplyDamageToDamagable(DamagableComponent _damagable)
        {
            _damagable.ReceiveDamage(damage, null);
        }

        protected virtual Vector3 GetMoveDirection(Quaternion rotation)
        {
            // Example: z = 0 gives (0, -1), straight down, and z = 90 gives (1, 0), to the right.
            return new Vector3(Mathf.Sin(rotation.eulerAngles.z * Mathf.Deg2Rad), -Mathf.Cos(rotation.eulerAngles.z * Mathf.Deg2Rad));
        }
    }
}
