/*
 * Sends boss animation triggers and bools by name. Once Dead or StartRunAway has run, isDead
 * blocks every later call.
 */
using UnityEngine;

public class DjBossAnimationController : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    private const string GET_DAMAGE = "GetDamage";
    private const string SPAWN_ATTACK = "SpawnAttack";
    private const string SPAWN_MINION = "SpawnMinion";
    private const string RUN_AWAY = "RunAway";
    private const string DEAD = "Dead";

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
        // Pending triggers are cleared before the Dead bool is set, so none is left queued.
        animator.ResetTrigger(SPAWN_MINION);
        animator.ResetTrigger(SPAWN_ATTACK);
        animator.ResetTrigger(GET_DAMAGE);
        animator.SetBool(DEAD, true);
    }

    public void StartRunAway()
    {
        if (isDead)
        {
            return;
        }
        // Run-away also sets isDead, so Dead and every other call are ignored afterwards.
        isDead = true;
        animator.SetBool(RUN_AWAY, true);
    }
}
