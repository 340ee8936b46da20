/*
 * On Start, sets a ScoreShower's label from Key and redraws it at once, so the shown text pairs
 * the localized label with the score it already holds.
 */
using GameResources.Scripts.UI.ScoreUi;
using UnityEngine;

namespace GameResources.Scripts.Localization.Localizators
{
    public class ScoreInfoLocalizator : Localizator
    {
        protected virtual void Start()
        {
            Localize();
        }
        protected override void Localize()
        {
            var scoreShower = GetComponent<ScoreShower>();
            scoreShower.ScoreText = LocalizationManager.Instance.GetLocalizedText(Key);
            scoreShower.UpdateInfo();
        }
    }
}
