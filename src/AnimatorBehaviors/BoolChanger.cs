/*
 * An animator state behaviour that sets the animator bool named by BoolName to TargetValue when
 * its state is exited (the default) or entered, as Entry selects.
 */
using UnityEngine;

namespace GameResources.Scripts.AnimatorBehaviors
{
    public class BoolChanger : StateMachineBehaviour
    {
        public string BoolName;
        public bool TargetValue;

        public AnimEntry Entry = AnimEntry.OnExit;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (Entry == AnimEntry.OnExit)
            {
                SetBool(animator);
            }
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (Entry == AnimEntry.OnEnter)
            {
                SetBool(animator);
            }
        }

        private void SetBool(Animator animator)
        {
            animator.SetBool(BoolName, TargetValue);
        }
    }
}
