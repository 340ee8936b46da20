/*
 * A draining bar that ends the game when it empties: Update lowers health every Interval seconds
 * by a drain amount that itself grows every IncreaseEverySeconds, and each change is pushed to
 * SimpleHealthBar. Other code adds health, takes damage, scales the drain, pauses it, or refills
 * it after a game over. GameOverEvent fires once when health first reaches zero or less.
 */
using UnityEngine;

namespace GameResources.Scripts.UI
{
    public class HealthBar : MonoBehaviour
    {
        public int MaxHealth = 100;
        public float ReduceValue = 5f;
        public float ReduceValueIncrease;
        public float IncreaseEverySeconds = 1f;
        [Space]
        public float Interval;

        public SimpleHealthBar SimpleHealthBar;

        private float _currentHealth;
        private float _reduceTimer;
        private float _reduceValueIncreaseTimer;
        private bool _gameOver;
        
        [SerializeField]
        private bool _paused;
        public bool PauseHealthBarOnStart;

        [Header("Current Reduce Value")]
        [SerializeField]
        private float _currentReduceValue;

        public delegate void AngerBarEnd();

        public event AngerBarEnd GameOverEvent;

        void Start()
        {
            _currentReduceValue = ReduceValue;
            _currentHealth = MaxHealth;
            _gameOver = false;
            UpdateBar();
            if (PauseHealthBarOnStart)
            {
                Pause();
            }
        }

        void Update()
        {
            if (_gameOver || _paused) return;

            _reduceTimer += Time.deltaTime;
            _reduceValueIncreaseTimer += Time.deltaTime;

            // Example: ReduceValue 5, Interval 0.5, ReduceValueIncrease 1 and IncreaseEverySeconds
            // 1 drain 5 at 0.5 s and again at 1 s, after which the drain becomes 6. Timers reset
            // to 0 and drop any overshoot, so at most one drain happens per frame.
            if (_reduceTimer >= Interval)
            {
                _reduceTimer = 0;
                ReduceHealth();
            }

            if (_reduceValueIncreaseTimer >= IncreaseEverySeconds)
            {
                _reduceValueIncreaseTimer = 0;
                _currentReduceValue += ReduceValueIncrease;
            }
        }

        public void Pause()
        {
            _paused = true;
        }

        public void UnPause()
        {
            _paused = false;
        }

        public bool IsPaused()
        {
            return _paused;
        }

        private void UpdateBar()
        {
            SimpleHealthBar.UpdateBar(_currentHealth, MaxHealth);
        }

        private void CheckHealth()
        {
            // The _gameOver guard makes GameOverEvent fire once, until Reset or
            // ContinueGameAfterAd clears it.
            if (_currentHealth <= 0 && !_gameOver)
            {
                GameOver();
            }
        }

        public void AddHealth(float value)
        {
            // Works even while paused or after game over and only caps at MaxHealth, whereas
            // TakeLife does nothing in those states.
            _currentHealth += value;
            if (_currentHealth > MaxHealth)
            {
                _currentHealth = MaxHealth;
            }
            UpdateBar();
        }

        public void TakeLife(float value)
        {
            if (_paused || _gameOver)
            {
                return;
            }
            _currentHealth -= value;
            UpdateBar();
            CheckHealth();
        }

        private void ReduceHealth()
        {
            _currentHealth -= _currentReduceValue;
            UpdateBar();
            CheckHealth();
        }

        public void Restore()
        {
            // Leaves _gameOver and _paused as they are, so after a game over Update still does
            // nothing.
            _currentHealth = MaxHealth;
            UpdateBar();
        }

        public void Reset()
        {
            _currentReduceValue = ReduceValue;
            _currentHealth = MaxHealth;
            UpdateBar();
            _gameOver = false;
            _paused = false;
        }

        public void ContinueGameAfterAd()
        {
            // Keeps the grown drain but halves it, e.g. 12 becomes 6, whereas Reset returns to
            // ReduceValue; neither clears the timers.
            _currentReduceValue = _currentReduceValue / 2;
            _currentHealth = MaxHealth;
            UpdateBar();
            _gameOver = false;
            _paused = false;
        }

        public void DivideReduceValue(float divider)
        {
            _currentReduceValue = _currentReduceValue / divider;
        }

        public void MultiplyReduceValue(float multiplier)
        {
            _currentReduceValue = _currentReduceValue * multiplier;
        }

        private void GameOver()
        {
            _gameOver = true;
            if (GameOverEvent != null)
            {
                GameOverEvent();
            }
        }
    }
}
