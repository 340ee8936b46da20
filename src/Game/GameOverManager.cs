/*
 * Each time it is enabled, shows the ad button only if UnityAds has no rewarded ad marked as
 * shown.
 */
using GameResources.Scripts.Ads;
using UnityEngine;

namespace GameResources.Scripts.Game
{
    public class GameOverManager : MonoBehaviour
    {
        public UnityAds UnityAds;

        public GameObject AdButton;

        private void OnEnable()
        {
            AdButton.SetActive(!UnityAds.IsRewardedAdShowed());
        }
    }
}
