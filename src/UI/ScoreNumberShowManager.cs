/*
 * Spawns a new floating score label under this transform for each positive, negative or empty tap,
 * each with its own text and colour set in the Inspector.
 */
using UnityEngine;

namespace GameResources.Scripts.UI
{
    public class ScoreNumberShowManager : MonoBehaviour
    {
        /// <summary>
        /// The prefab must carry a ScoreNumAnimationController, since CreateAnimation uses the
        /// result of GetComponent directly.
        /// </summary>
        public GameObject NumAnimation;

        [Space]
        public Color PosTapColor = Color.green;
        /// <summary>
        /// Display strings only; nothing here changes a score.
        /// </summary>
        public string PosTapNum = "+0";
        [Space]
        public Color NegTapColor = Color.yellow;
        public string NegTapNum = "+100";
        [Space]
        public Color EmptyTapColor = Color.grey;
        public string EmptyTapNum = "+10";

        private ScoreNumAnimationController CreateAnimation()
        {
            // A fresh instance per call, so rapid taps stack several labels, and each one goes
            // away only through its own Clear.
            var numAnimationGameObject = Instantiate(NumAnimation, transform);
            return numAnimationGameObject.GetComponent<ScoreNumAnimationController>();
        }

        public void ShowPosNum()
        {
            var numAnimationController = CreateAnimation();
            numAnimationController.SetAnimationParams(PosTapNum, PosTapColor);
            numAnimationController.Play();
        }

        public void ShowNegNum()
        {
            var numAnimationController = CreateAnimation();
            numAnimationController.SetAnimationParams(NegTapNum, NegTapColor);
            numAnimationController.Play();
        }

        public void ShowEmptyNum()
        {
            var numAnimationController = CreateAnimation();
            numAnimationController.SetAnimationParams(EmptyTapNum, EmptyTapColor);
            numAnimationController.Play();
        }
    }
}
