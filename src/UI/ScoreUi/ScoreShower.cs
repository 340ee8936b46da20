/*
 * Base for score labels: ScoreText is the localized label set by the localizators, and subclasses
 * render it with CurrentScore as label, colon, score.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.UI.ScoreUi
{
    public abstract class ScoreShower : MonoBehaviour
    {
        [HideInInspector]
        public string ScoreText;

        public Text Text;

        protected int CurrentScore;

        public abstract void UpdateScore(int score, bool bestScore);

        public abstract void UpdateInfo();
    }
}
