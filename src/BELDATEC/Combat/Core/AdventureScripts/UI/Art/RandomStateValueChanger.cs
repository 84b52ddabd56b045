/*
 * On entering an animator state, picks one entry of onEnterChanges at random, weighted by
 * chancePercent, and writes its Index into the integer parameter it names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.UI.Art
{
    [System.Serializable]
    public class RandomStateInfo
    {
        public string valueName;
        public int Index;
        /// <summary>
        /// A relative weight; the weights need not add up to 100.
        /// </summary>
        public float chancePercent;
    }

    public class RandomStateValueChanger : StateMachineBehaviour
    {
        public List<RandomStateInfo> onEnterChanges;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if(onEnterChanges != null)
            {
                float chanceOverall = 0;
                for(int i = 0; i < onEnterChanges.Count; i++)
                {
                    chanceOverall += onEnterChanges[i].chancePercent;
                }

                float cumulativeChance = 0;
                // Example: weights 30 and 70 draw from 0 to 100, and a draw of 45 misses [0,30)
                // and lands in [30,100), picking the second entry. The float Range can return the
                // total itself, which matches no range, and a total of zero also sets nothing.
                float chance = UnityEngine.Random.Range(0f, chanceOverall);

                for(int i = 0; i < onEnterChanges.Count; i++)
                {
                    if(chance >= cumulativeChance && chance < cumulativeChance + onEnterChanges[i].chancePercent)
                    {
                        animator.SetInteger(onEnterChanges[i].valueName, onEnterChanges[i].Index);
                        break;
                    }
                    cumulativeChance += onEnterChanges[i].chancePercent;
                }
            }
        }
    }
}
