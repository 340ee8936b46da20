/*
 * Holds the current and best score and raises an event whenever either changes. Every change to
 * the current score goes through CheckBestScore, so the best score rises with it, and the
 * best-score event fires before the current-score event.
 */
using UnityEngine;

namespace GameResources.Scripts.Game.Score
{
    public class PlayerScore : MonoBehaviour
    {
        public delegate void ScoreAction(int score);

        public event ScoreAction CurrentScoreChangedEvent;
        public event ScoreAction BestScoreChangedEvent;

        [Space]
        [Header("Score")]
        [SerializeField] private int _score;
        [SerializeField] private int _bestScore;

        void Start()
        {
            // Re-raised in Start so that handlers added during any Awake, such as ScoreManager's,
            // receive the values loaded by then.
            OnCurrentScoreChanged();
            OnBestScoreChanged();
        }
        public int GetBestScore()
        {
            return _bestScore;
        }
        public void SetBestScore(int bestScore)
        {
            // No comparison is made, so the given value replaces even a higher one.
            _bestScore = bestScore;
            OnBestScoreChanged();
        }

        public void SetScore(int score)
        {
            _score = score;
            CheckBestScore();
            OnCurrentScoreChanged();
        }

        public int GetCurrentScore()
        {
            return _score;
        }

        public void AddScore(int score)
        {
            _score += score;
            CheckBestScore();
            OnCurrentScoreChanged();
        }

        private void CheckBestScore()
        {
            // Example: with a best of 120 and a score of 100, AddScore(30) makes 130, which beats
            // 120, so the best becomes 130 and both events report 130.
            if (_score > _bestScore)
            {
                _bestScore = _score;
                OnBestScoreChanged();
            }
        }

        private void OnCurrentScoreChanged()
        {
            if (CurrentScoreChangedEvent != null)
            {
                CurrentScoreChangedEvent(_score);
            }
        }

        private void OnBestScoreChanged()
        {
            if (BestScoreChangedEvent != null)
            {
                BestScoreChangedEvent(_bestScore);
            }
        }
    }
}
