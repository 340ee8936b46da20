/*
 * Plays one clip chosen at random from AudioClips through a single AudioSource, and stops it
 * again.
 */
using UnityEngine;

namespace GameResources.Scripts.Audio
{
    public class RandomAudioPlayer : MonoBehaviour
    {
        public AudioSource AudioSource;
        public AudioClip[] AudioClips;

        public void PlayRandomAudio()
        {
            // The integer Random.Range excludes its upper bound, so with three clips the index is
            // 0, 1 or 2.
            var audioNum = Random.Range(0, AudioClips.Length);
            AudioSource.clip = AudioClips[audioNum];
            AudioSource.Play();
        }
        public void StopRandomAudio()
        {
            if (AudioSource.clip != null)
            {
                AudioSource.Stop();
                AudioSource.clip = null;
            }
        }
    }
}
