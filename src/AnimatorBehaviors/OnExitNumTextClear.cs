/*
 * Finds the ScoreNumberShowManager on the animator's GameObject the first time its state is
 * entered and keeps it in _numManager. The lookup repeats on later entries only while the field is
 * still null, for example when no such component exists.
 */
using GameResources.Scripts.UI;
using UnityEngine;

namespace GameResources.Scripts.AnimatorBehaviors
{
    public class OnExitNumTextClear : StateMachineBehaviour
    {
        public AnimEntry Entry = AnimEntry.OnExit;
        private ScoreNumberShowManager _numManager;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (_numManager == null)
            {
                _numManager = animator.gameObject.GetComponent<ScoreNumberShowManager>();
            }

            if (Entry == AnimEntry.OnEnter)
            {
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (Entry == AnimEntry.OnExit)
            {
            }
        }
    }
}
