/*
 * Localizes a GameCurrentScoreShower: Key gives the normal score label and RecordKey the
 * best-score label, and UpdateInfo redraws the text with both before any new score arrives.
 */
using GameResources.Scripts.UI.ScoreUi;
using UnityEngine;

namespace GameResources.Scripts.Localization.Localizators
{
    public class GameScoreInfoLocalizator : ScoreInfoLocalizator
    {
        public string RecordKey;

        protected override void Localize()
        {
            var scoreShower = GetComponent<GameCurrentScoreShower>();
            scoreShower.ScoreText = LocalizationManager.Instance.GetLocalizedText(Key);
            scoreShower.BestScoreInfoText = LocalizationManager.Instance.GetLocalizedText(RecordKey);
            scoreShower.UpdateInfo();
        }
    }
}
