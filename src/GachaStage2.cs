/*
 * Reveals the listed reward objects one at a time. Start waits one frame and then activates each
 * object in list order, half a second apart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GachaStage2 : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> rewardsObject;    
    
    private IEnumerator Start()
    {
        yield return 0;
        int rewardCount = 0;
        while (rewardCount < rewardsObject.Count)
        {
            rewardsObject[rewardCount].SetActive(true);
            rewardCount++;
            yield return new WaitForSeconds(0.5f);
        }
    }
    
}
