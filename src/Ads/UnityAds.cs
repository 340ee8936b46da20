/*
 * Shows Unity Ads placements and turns their results into panel changes and an event.
 * ShowNonSkippableAd and ShowSkippableAd start a coroutine that waits for the placement, records
 * which type is playing in _currentAdType, and calls Advertisement.Show with AdCallbackHandler as
 * the result callback. The handler acts only on the rewarded placement: it switches panels, raises
 * RewardedAdEvent, and then clears the recorded type. _rewardedAdShowed is a separate flag that
 * other scripts read and reset through IsRewardedAdShowed and SetRewardedAdShowed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace GameResources.Scripts.Ads
{
    public class UnityAds : MonoBehaviour
    {
        public GameObject AdFailedPanel;
        public GameObject AdBlackPanel;
        public GameObject GamePanel;
        public GameObject GameOverPanel;

        private const string RewardedVideo = "rewardedVideo";
        private const string SkippableVideo = "skippablevideo";

        private string _currentAdType;
        private bool _rewardedAdShowed;
        /// <summary>
        /// Upper bound in seconds on the readiness wait in ShowAdWhenReady, measured by adding
        /// Time.deltaTime each frame.
        /// </summary>
        [SerializeField] private float _waitForAdReadyTime = 10;
        public delegate void AdCallback(ShowResult result);

        public event AdCallback RewardedAdEvent;

        public void ShowNonSkippableAd(bool isPrizeAd)
        {
            // A non-prize call marks the rewarded ad as shown, while a prize call leaves the flag
            // as it was.
            if (!isPrizeAd)
            {
                _rewardedAdShowed = true;
            }
            var options = new ShowOptions {resultCallback = AdCallbackHandler};
            StartCoroutine(ShowAdWhenReady(RewardedVideo, options));
        }

        public void ShowSkippableAd()
        {
            var options = new ShowOptions {resultCallback = AdCallbackHandler};
            StartCoroutine(ShowAdWhenReady(SkippableVideo, options));
        }

        private IEnumerator ShowAdWhenReady(string adType, ShowOptions options)
        {
            var waitForAdTime = 0f;
            // Polls once per frame. The loop ends when the placement is ready or the summed wait
            // reaches _waitForAdReadyTime, and in both cases the code below records the type and
            // calls Show.
            while (!Advertisement.IsReady(adType))
            {
                waitForAdTime += Time.deltaTime;
                if (waitForAdTime >= _waitForAdReadyTime)
                {
                    Debug.Log("We ve been waiting for ad for more than " + waitForAdTime + " seconds! Result: Failed!");
                    break;
                }
                yield return null;
            }

            _currentAdType = adType;
            Advertisement.Show(adType, options);
        }

        public void RollForSkippableAd()
        {
            // Random.Range with integers excludes the upper bound, so roll is 0 to 99 and half of
            // those values are even: a roll of 42 shows an ad, and 43 does not.
            var roll = Random.Range(0, 100);
            if (roll % 2 == 0)
            {
                ShowSkippableAd();
            }
        }
        public void AdCallbackHandler(ShowResult result)
        {
            // Skippable results change no panels and raise no event.
            if (_currentAdType == RewardedVideo)
            {
                switch (result)
                {
                    case ShowResult.Finished:
                        OnRewardedAdFinish();
                        break;
                    case ShowResult.Skipped:
                        break;
                    case ShowResult.Failed:
                        OnRewardedAdFailed();
                        break;
                }

                OnRewardedAdResult(result);
            }

            // Cleared after every result so that a later callback is not taken as one for the
            // rewarded placement.
            _currentAdType = string.Empty;
        }

        private void OnRewardedAdFinish()
        {
            AdFailedPanel.SetActive(false);
            GamePanel.SetActive(true);
            AdBlackPanel.SetActive(false);
            GameOverPanel.SetActive(false);
        }

        private void OnRewardedAdResult(ShowResult result)
        {
            if (RewardedAdEvent != null)
            {
                RewardedAdEvent(result);
            }
        }

        private void OnRewardedAdFailed()
        {
            AdFailedPanel.SetActive(true);
            AdBlackPanel.SetActive(false);
            GamePanel.SetActive(true);
        }

        public void SetRewardedAdShowed(bool showed)
        {
            _rewardedAdShowed = showed;
        }

        public bool IsRewardedAdShowed()
        {
            return _rewardedAdShowed;
        }
    }
}
