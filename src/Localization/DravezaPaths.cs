/*
 * Collects the folder paths and file name used to find localized texts, sprites, visitor quote
 * sprites, UI sprites and splash screens, plus the Negative and Positive quote folder names.
 * Because these are const fields, their values are copied into every place that uses them.
 */
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.Localization.Data;
using UnityEngine;

namespace GameResources.Scripts.Localization
{
    public class DravezaPaths
    {
        public const string LocalizedTextsPath = "Localization/Texts";
        public const string LocalizedSprites = "Localization/Sprites";
        
        public const string LocalizedVisitorsQuotesPath = "Localization/Sprites/VisitorsQuotes";
        
        public const string LocalizedUiSpritesPath = "Localization/Sprites/UiSprites";

        public const string LocalizedSplashScreensPath = "Localization/SplashScreens";

        public const string NegativeQuoteDirName = "Negative";
        public const string PositiveQuoteDirName = "Positive";

        public const string LocalizedTextsFileName = "LocalizationData";
    }
}
