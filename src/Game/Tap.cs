/*
 * Turns the three kinds of tap into score changes, health-bar changes, animator flags and a
 * TapEvent. While TutorialManager reports the tutorial as running, score and health are left
 * alone, but the animators and TapEvent still react, so listeners see every tap.
 */
using GameResources.Scripts.Game.Score;
using GameResources.Scripts.Tutorial;
using GameResources.Scripts.UI;
using UnityEngine;

namespace GameResources.Scripts.Game
{
    public class Tap : MonoBehaviour
    {
        public delegate void TapAction(TapType tapType);

        public event TapAction TapEvent;

        [SerializeField] private int _positiveTapScore;
        [Space]
        [SerializeField] private float _healthReduceValueDivider;
        [SerializeField] private float _healthReduceValueMultiplier;
        [Space]
        [Header("Blinks")]
        public Animator PositiveAnimator;
        public Animator NegativeAnimator;
        [Header("BackgroundShake")]
        public Animator BackgroundShakeAnimator;
        [Space]
        public PlayerScore PlayerScore;

        public HealthBar HealthBar;

        /// <summary>
        /// Defaults per tap: a negative tap adds 100 score and 10 health, an empty tap adds 10
        /// score and 2 health, and a positive tap adds -5 health plus _positiveTapScore, which is 0
        /// unless set.
        /// </summary>
        [SerializeField] private int _negativeTapScore = 100;
        [SerializeField] private int _emptyTapScore = 10;

        [SerializeField] private float _posTapHealthBar = -5f;
        [SerializeField] private float _negativeTapHealthBar = 10f;
        [SerializeField] private float _emptyTapHealthBar = 2f;

        public void PositiveTap()
        {
            if (!TutorialManager.TutorialRunning)
            {
                // The health bar's reduce value is scaled first, then health and score change, and
                // the animations and event follow.
                HealthBar.MultiplyReduceValue(_healthReduceValueMultiplier);
                HealthBar.AddHealth(_posTapHealthBar);
                PlayerScore.AddScore(_positiveTapScore);
            }
            NegativeAnimator.SetBool("Blink", true);
            BackgroundShakeAnimator.SetBool("Shake", true);

            // Raised after the score and health updates, so a listener reads the new values.
            if (TapEvent != null)
            {
                TapEvent(TapType.Positive);
            }
        }

        public void NegativeTap()
        {
            if (!TutorialManager.TutorialRunning)
            {
                HealthBar.DivideReduceValue(_healthReduceValueDivider);
                HealthBar.AddHealth(_negativeTapHealthBar);
                PlayerScore.AddScore(_negativeTapScore);
            }
            PositiveAnimator.SetBool("Blink", true);
            
            BackgroundShakeAnimator.SetBool("Shake", true);

            if (TapEvent != null)
            {
                TapEvent(TapType.Negative);
            }
        }

        public void EmptyTap()
        {
            // An empty tap leaves the reduce value as it is, unlike the other two kinds of tap.
            if (!TutorialManager.TutorialRunning)
            {
                PlayerScore.AddScore(_emptyTapScore);
                HealthBar.AddHealth(_emptyTapHealthBar);
            }
            
            BackgroundShakeAnimator.SetBool("Shake", true);

            if (TapEvent != null)
            {
                TapEvent(TapType.Empty);
            }
        }

    }
}
