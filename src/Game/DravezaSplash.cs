/*
 * Shows a sequence of splash images at startup, then hands over to the menu. Start decides once
 * whether the screen is narrow. The ShowSplash coroutine then picks a sprite for each SplashScreen
 * entry, holds it for that entry's Duration, and finally activates MenuPanel and deactivates its
 * own GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameResources.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.Game
{
    [Serializable]
    public class SplashScreen
    {
        public Sprite StaticSplash;
        public Sprite Static4And3;
        public string DefKey;
        public string KeyFor4And3Screen;
        public float Duration = 2;
    }
    public class DravezaSplash : MonoBehaviour
    {
        public Image SplashImage;
        public List<SplashScreen> SplashScreens;
        public GameObject MenuPanel;

        private bool _is4And3Screen;
        private void Start()
        {
            // Aspect is width over height: a 4:3 screen gives about 1.33 and counts as narrow,
            // while a 16:9 screen gives about 1.78 and does not.
            if (Camera.main.aspect < 1.5f)
            {
                _is4And3Screen = true;
            }
            StartCoroutine(ShowSplash());
        }

        private IEnumerator ShowSplash()
        {
            foreach (var splashScreen in SplashScreens)
            {
                // The localized sprite for DefKey is the fallback. A narrow screen overrides it
                // with Static4And3, or failing that with a non-null localized 4:3 sprite; a wide
                // screen overrides it with StaticSplash if one is set.
                SplashImage.sprite = LocalizationManager.Instance.GetLocalizedSplashScreen(splashScreen.DefKey);
                if (_is4And3Screen)
                {
                    if (splashScreen.Static4And3 != null)
                    {
                        SplashImage.sprite = splashScreen.Static4And3;
                    }
                    else
                    {
                        var localized =
                            LocalizationManager.Instance.GetLocalizedSplashScreen(splashScreen.KeyFor4And3Screen);
                        if (localized != null)
                        {
                            SplashImage.sprite = localized;
                        }
                    }
                }
                else if (splashScreen.StaticSplash != null)
                {
                    SplashImage.sprite = splashScreen.StaticSplash;
                }
                yield return new WaitForSeconds(splashScreen.Duration);
            }

            MenuPanel.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
