/*
 * On Awake, fetches squad bonus 1 from SettingsProvider and runs its actor-list matching on four
 * actor models looked up by id at level 0, then discards the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquadBonusTest : MonoBehaviour
{
    // Use this for initialization
    void Awake ()
    {
        RunTest();
    }

    public void RunTest()
    {
        SquadBonusModel model = SettingsProvider.Instance.SquadsBonus.GetSquadBonusById(1);

        List<ActorModel> testList = new List<ActorModel>();
        testList.Add(SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel("MasterOV_squadTest", 0));
        testList.Add(SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel("MasterOV_chef", 0));
        testList.Add(SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel("MasterOV_fireman", 0));
        // The same id is added a second time, so the test squad includes a repeated actor.
        testList.Add(SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel("MasterOV_chef", 0));

        model.GetSquadBonusMatchModelForSquadActorList(testList);
    }
}
