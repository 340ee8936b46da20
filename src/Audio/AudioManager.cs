/*
 * Plays game music from Start, and when the HealthBar raises GameOverEvent it stops that music and
 * starts the game-over music. The public play and stop methods can also be called directly; the
 * subscription is made in Start, so HealthBar must be assigned by then.
 */
using GameResources.Scripts.UI;
using UnityEngine;

namespace GameResources.Scripts.Audio
{
    public class AudioManager : MonoBehaviour
    {
        public HealthBar HealthBar;

        [Space] public AudioSource GameOverMusic;
        public AudioSource GameMusic;

        private void Start()
        {
            HealthBar.GameOverEvent += OnGameOver;
            PlayGameMusic();
        }

        private void OnGameOver()
        {
            StopGameMusic();
            PlayGameOverMusic();
        }

        public void PlayGameMusic()
        {
            GameMusic.Play();
        }

        public void StopGameMusic()
        {
            GameMusic.Stop();
        }

        public void PlayGameOverMusic()
        {
            GameOverMusic.Play();
        }

        public void StopGameOverMusic()
        {
            GameOverMusic.Stop();
        }
    }
}
