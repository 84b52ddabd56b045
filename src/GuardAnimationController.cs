/*
 * Adds guard Animator parameters to AnimationController: the damage and call-help triggers and the
 * run-away and broken bools. They are hashed in Awake after the base hashes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuardAnimationController : AnimationController
{
    private const string GET_DAMAGE = "GetDamage";
    private const string RUN_AWAY = "RunAway";
    private const string CALL_HELP = "CallHelp";
    private const string BROKEN = "Broken";

    protected int GET_DAMAGE_ID;
    protected int GET_RUN_AWAY_ID;
    protected int CALL_HELP_ID;
    protected int BROKEN_ID;

    protected override void Awake()
    {
        base.Awake();
        GET_DAMAGE_ID = Animator.StringToHash(GET_DAMAGE);
        GET_RUN_AWAY_ID = Animator.StringToHash(RUN_AWAY);
        CALL_HELP_ID = Animator.StringToHash(CALL_HELP);
        BROKEN_ID = Animator.StringToHash(BROKEN);
    }

    public void CallHelp()
    {
        animator.SetTrigger(CALL_HELP_ID);
    }

    /// <summary>
    /// Clears Walk and Stand before setting Broken. Unlike DjBossAnimationController, no call here
    /// is blocked after this or after StartRunAway.
    /// </summary>
    public void Broken()
    {
        animator.SetBool(WALK_ID, false);
        animator.SetBool(STAND_ID, false);
        animator.SetBool(BROKEN_ID, true);
    }

    public void StartRunAway()
    {
        animator.SetBool(GET_RUN_AWAY_ID, true);
    }

    public void GetDamage()
    {
        animator.SetTrigger(GET_DAMAGE_ID);
    }
}
