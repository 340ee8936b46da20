/*
 * Forwards PlayerScore's changes to every ScoreShower, passing a flag that tells the best score
 * apart from the current one. It subscribes in Awake, before PlayerScore's Start raises both
 * events with the starting values.
 */
using GameResources.Scripts.UI.ScoreUi;
using UnityEngine;

namespace GameResources.Scripts.Game.Score
{
    public class ScoreManager : MonoBehaviour
    {
        public PlayerScore PlayerScore;
        public ScoreShower[] ScoreShowers;

        private void Awake()
        {
            PlayerScore.CurrentScoreChangedEvent += OnCurrentScoreChangedEvent;
            PlayerScore.BestScoreChangedEvent += OnBestScoreChangedEvent;
        }

        private void OnCurrentScoreChangedEvent(int score)
        {
            UpdateScoreInfos(score);
        }

        private void OnBestScoreChangedEvent(int score)
        {
            UpdateScoreInfos(score, true);
        }

        private void UpdateScoreInfos(int score, bool bestScore = false)
        {
            // An empty ScoreShowers array simply drops the update.
            foreach (var shower in ScoreShowers)
            {
                shower.UpdateScore(score, bestScore);
            }
        }
    }
}
