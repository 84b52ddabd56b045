/*
 * Lets code outside the animator react to a state. A StateMachineBehaviour placed on the state
 * forwards its enter and exit to a plain event object, which calls whatever callbacks were
 * registered. Until an event object is assigned to the behaviour instance and callbacks are set on
 * it, entering and leaving the state does nothing.
 */
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.UI.Art
{
    public class StateMachineBehaviourCallbackEvent
    {
        private Callbacks.EmptyCallback onStateEnter;
        private Callbacks.EmptyCallback onStateFinish;

        public void SetOnStateEnter(Callbacks.EmptyCallback _onStateEnter)
        {
            // Assignment replaces the previous callback, so only the last one set will run.
            onStateEnter = _onStateEnter;
        }

        public void SetOnStateFinish(Callbacks.EmptyCallback _onStateFinish)
        {
            onStateFinish = _onStateFinish;
        }

        public void StateEnter()
        {
            if(onStateEnter != null)
            {
               onStateEnter();
            }
        }

        public void StateFinish()
        {
            if(onStateFinish != null)
            {
                onStateFinish();
            }
        }
    }

    public class StateMachineBehaviourCallback : StateMachineBehaviour
    {
        /// <summary>
        /// Must be assigned from code on the behaviour instance; while it is null, the overrides
        /// below only call the base.
        /// </summary>
        public StateMachineBehaviourCallbackEvent stateMachineBehaviourCallbackEvent;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            if(stateMachineBehaviourCallbackEvent != null)
            {
                stateMachineBehaviourCallbackEvent.StateEnter();
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            if (stateMachineBehaviourCallbackEvent != null)
            {
                // Leaving the state is reported as the finish event.
                stateMachineBehaviourCallbackEvent.StateFinish();
            }
        }
    }
}
