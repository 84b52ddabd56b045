/*
 * A sub-attack that shows a fixed sequence of sprites, each for its own time scaled by speedCoef.
 * It repeats the sequence repeatCount times and then completes. Start only logs an error when the
 * sprite and timing arrays differ in length.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

public class ImageSwitchingSubAttack : BaseSubAttack
{
    [SerializeField] protected Sprite[] AttacksSprites;
    [SerializeField] protected float[] AttacksTiming;
    [SerializeField] protected int repeatCount = 1;

    /// <summary>
    /// The sum of one pass, ignoring repeatCount and speedCoef: 0.1, 0.1 and 0.3 give 0.5.
    /// </summary>
    public float Duration
    {
        get
        {
            float duration = 0f;
            foreach (var time in AttacksTiming)
            {
                duration += time;
            }

            return duration;
        }
    }
    
    private void Start()
    {
        if (AttacksSprites.Length != AttacksTiming.Length)
        {
            Logger.Log(LogMode.Error, LoggerLogType.AttackSetup, "incorrect sub attack setup! ", gameObject.name);
        }
    }

    protected override IEnumerator StartSubAttackProcess()
    {
        PlaySound();
        for (int repeats = 0; repeats < repeatCount; repeats++)
        {
            for (int i = 0; i < AttacksSprites.Length; i++)
            {
                image.overrideSprite = AttacksSprites[i];
                // Index i also reads AttacksTiming, so timings need at least as many entries as
                // sprites.
                yield return new WaitForSeconds(AttacksTiming[i] * speedCoef);
            }
        }

        // A repeatCount of zero or less goes straight to completion.
        CompleteAttackProcess();
    }
}
