/*
 * Switches between paused and running. Pausing shows the pause theme and unpause button and sets
 * Time.timeScale to 0, which stops scaled time; unpausing reverses all three and sets it back to
 * 1.
 */
using UnityEngine;

namespace GameResources.Scripts.Game.Pause
{
    public class PauseManager : MonoBehaviour
    {
        public GameObject PauseTheme;

        public GameObject PauseButton;
        public GameObject UnPauseButton;

        public void PauseGame()
        {
            PauseTheme.SetActive(true);
            PauseButton.SetActive(false);
            UnPauseButton.SetActive(true);
            Time.timeScale = 0f;
        }

        public void UnPauseGame()
        {
            PauseTheme.SetActive(false);
            PauseButton.SetActive(true);
            UnPauseButton.SetActive(false);
            Time.timeScale = 1f;
        }
    }
}
