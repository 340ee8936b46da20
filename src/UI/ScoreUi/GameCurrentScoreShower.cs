/*
 * In-game score display that switches from the normal label to BestScoreInfoText once a best score
 * arrives outside a first launch. It celebrates that only once, with optional particles, animator
 * flag and sound. Reset returns it to the normal label and rearms the celebration for a new run.
 */
using GameResources.Scripts.Game;
using UnityEngine;

namespace GameResources.Scripts.UI.ScoreUi
{
    public class GameCurrentScoreShower : ScoreShower
    {
        public GameManager GameManager;
        
        public ParticleSystem CelebrationParticles;
        public Animator CelebrationAnimator;
        public AudioSource CelebrationAudio;

        private bool _newBestScore;
        private bool _isNewBestScoreCelebrated;

        [HideInInspector]
        public string BestScoreInfoText = "Record";

        public override void UpdateScore(int score, bool bestScore)
        {
            // While inactive or disabled, updates are dropped entirely, including the stored
            // CurrentScore.
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (bestScore && !GameManager.IsFirstLaunch)
            {
                if (!_isNewBestScoreCelebrated)
                {
                    Celebrate();
                }
                Text.text = BestScoreInfoText + ": " + score;
                _newBestScore = true;
            }
            else if (!_newBestScore)
            {
                Text.text = ScoreText + ": " + score;
            }
            CurrentScore = score;
        }

        public override void UpdateInfo()
        {
            if (_newBestScore)
            {
                Text.text = BestScoreInfoText + ": " + CurrentScore;
            }
            else
            {
                Text.text = ScoreText + ": " + CurrentScore;
            }
        }

        void Celebrate()
        {
            _isNewBestScoreCelebrated = true;
            if (CelebrationParticles != null)
            {
                CelebrationParticles.Play();
            }
            if (CelebrationAnimator != null)
            {
                CelebrationAnimator.SetBool("celebrate" , true);
            }
            if (CelebrationAudio != null)
            {
                CelebrationAudio.Play();
            }
        }

        public void Reset()
        {
            _isNewBestScoreCelebrated = false;
            _newBestScore = false;
            // CurrentScore keeps its old value until the next UpdateScore.
            Text.text = ScoreText + ": 0";
        }
    }
}
