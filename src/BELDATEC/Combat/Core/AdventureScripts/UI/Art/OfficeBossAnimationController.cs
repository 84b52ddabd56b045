/*
 * Turns boss events into Animator triggers and bools, with isDead as a latch: once Dead or
 * StartRunAway has run, every later call does nothing. Dead also clears the three pending action
 * triggers so a queued hit or spawn cannot fire after the death bool is set. StartRunAway sets the
 * same latch but leaves pending triggers in place.
 */
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.UI.Art
{
    public class OfficeBossAnimationController : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        private const string GET_DAMAGE = "GetDamage";
        private const string SPAWN_ATTACK = "SpawnAttack";
        private const string SPAWN_MINION = "SpawnMinion";
        private const string RUN_AWAY = "RunAway";
        private const string DEAD = "Dead";
        /// <summary>
        /// Public, so setting it from outside silences these calls as well.
        /// </summary>
        public bool isDead;


        public void GetDamage()
        {
            if(isDead)
            {
                return;
            }

            animator.SetTrigger(GET_DAMAGE);
        }

        public void SpawnAttack()
        {
            if (isDead)
            {
                return;
            }

            animator.SetTrigger(SPAWN_ATTACK);
        }

        public void SpawnMinion()
        {
            if (isDead)
            {
                return;
            }

            animator.SetTrigger(SPAWN_MINION);
        }

        public void Dead()
        {
            if (isDead)
            {
                return;
            }

            isDead = true;
            animator.ResetTrigger(SPAWN_MINION);
            animator.ResetTrigger(SPAWN_ATTACK);
            animator.ResetTrigger(GET_DAMAGE);
            animator.SetBool(DEAD, true);
        }

        public void StartRunAway()
        {
            if(isDead)
            {
                return;
            }

            isDead = true;
            animator.SetBool(RUN_AWAY, true);
        }
    }
}
