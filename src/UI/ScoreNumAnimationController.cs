/*
 * Drives one floating score label: SetAnimationParams fills the text and colour, Play sets the
 * Animator's Show flag, and the object destroys itself through Clear, which also runs whenever it
 * is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.UI
{
    public class ScoreNumAnimationController : MonoBehaviour
    {
        public Animator Animator;
        public Text Text;


        public void SetAnimationParams(string text, Color textColor)
        {
            Text.text = text;
            Text.color = textColor;
        }
        public void Play()
        {
            Animator.SetBool("Show", true);
        }

        public void Clear()
        {
            Destroy(gameObject);
        }

        private void OnDisable()
        {
            Clear();
        }
    }
}
