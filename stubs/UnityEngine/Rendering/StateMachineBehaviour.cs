// Stand-in for UnityEngine.StateMachineBehaviour: the base of scripts on animator states, with Unity's
// callbacks. No animator state machine runs here, so nothing calls them on its own.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}
