/*
 * A missile attack that shows one of two child visuals, vertical or horizontal, as chosen by
 * SetAttackType, with vertical as the default.
 */
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

public class UberlineMissle : MissleAttack
{
    [SerializeField] private GameObject verticalAttack;
    [SerializeField] private GameObject horizontalAttack;
    
    public void SetAttackType(bool isVertical = true)
    {
        verticalAttack.SetActive(isVertical);
        horizontalAttack.SetActive(!isVertical);
    }
}
