/*
 * GivePrize shows this object and plays PrizeGetSound when one is assigned; calling it again
 * replays the sound.
 */
using UnityEngine;

namespace GameResources.Scripts.Prize
{
    public class PrizeManager : MonoBehaviour
    {
        public AudioSource PrizeGetSound;

        public void GivePrize()
        {
            gameObject.SetActive(true);
            if (PrizeGetSound != null) PrizeGetSound.Play();
        }
    }
}
