/*
 * Boss snake that takes every head crash as a hit, and it can be paused entirely by turning off
 * its updates.
 */
using UnityEngine;

public class BossAISnake : AISnake
{

    bool isActive = true;

    public BossAISnake()
	{
	}

    /// <summary>
    /// Skips the base head-ignore and save-space checks: always reverses, takes full damage and
    /// reports a crash.
    /// </summary>
    public override bool HeadCrashed(DeadReason _reason, float impactDamage, bool checkHeadCollision = true)
    {
            this.ReverSnake();
            GetFirst().Value.damagableComponent.ReceiveDamage(impactDamage);            

        return true;
    }

    public void SetActivity(bool _isActive)
    {
        isActive = _isActive;
    }

    protected override void LocalUpdate(float _deltaTime)
    {
        // When inactive, the whole update is skipped, including movement and AI.
        if(isActive)
            base.LocalUpdate(_deltaTime);
    }
}
