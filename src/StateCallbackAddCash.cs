/*
 * Adds nothing to StateMachineBehaviourCallback, so all behaviour comes from the base class.
 */
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class StateCallbackAddCash : StateMachineBehaviourCallback {
}
