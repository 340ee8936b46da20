/*
 * Loads one language's texts, UI sprites and splash screens from Resources into dictionaries and
 * serves them by key, and loads visitor quote sprites on request. Awake makes the first instance
 * the shared Instance. LoadLocalization must then run before any getter, because it picks
 * CurrentLanguage and creates the dictionaries the getters read. Every asset path is a base path
 * from DravezaPaths followed by the language name, so each language sits in its own folder.
 */
using GameResources.Scripts.GameCharacter.Quotes;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameResources.Scripts.Localization.Data;
using UnityEngine;

namespace GameResources.Scripts.Localization
{
    public class LocalizationManager : MonoBehaviour
    {
        public static LocalizationManager Instance;

        private Dictionary<string, string> _localizationTexts;
        private Dictionary<string, Sprite> _localizationSprites;
        private Dictionary<string, Sprite> _localizationSplashScreens;

        /// <summary>
        /// Used only when UseSystemLanguage is false; either source is then narrowed to Russian or
        /// English by LoadLocalization.
        /// </summary>
        public SystemLanguage Language = SystemLanguage.Russian;
        public bool UseSystemLanguage = true;
        /// <summary>
        /// Hidden from the Inspector because LoadLocalization overwrites it; every load path uses
        /// its enum name as a folder name.
        /// </summary>
        [HideInInspector] public SystemLanguage CurrentLanguage;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        string GetLocalizedTextAssetPath()
        {
            var texts = Path.Combine(DravezaPaths.LocalizedTextsPath, CurrentLanguage.ToString());
            return Path.Combine(texts, DravezaPaths.LocalizedTextsFileName);
        }

        public void LoadLocalization()
        {
            // Example: UseSystemLanguage true on a German system gives German here, and the check
            // below turns it into English, so any language other than Russian or English falls
            // back to English.
            CurrentLanguage = UseSystemLanguage ? Application.systemLanguage : Language;
            if ((CurrentLanguage != SystemLanguage.Russian) && (CurrentLanguage != SystemLanguage.English))
            {
                CurrentLanguage = SystemLanguage.English;
            }
            // CurrentLanguage must be settled before these three calls, since each builds its path
            // from it; each call replaces its dictionary, so calling LoadLocalization again after
            // changing Language reloads everything for the new choice.
            LoadSplashScreens();
            LoadUiSprites();
            LoadTexts(GetLocalizedTextAssetPath());
        }

        void LoadTexts(string filePath)
        {
            // Items go in with Add, so a key repeated in the JSON throws, whereas the sprite
            // loaders use the indexer and a later sprite with the same name replaces the earlier
            // one.
            _localizationTexts = new Dictionary<string, string>();
            var textAsset = Resources.Load<TextAsset>(filePath);
            var file = textAsset.text;
            var localizationData = JsonUtility.FromJson<LocalizationData>(file);
            foreach (var item in localizationData.Items)
            {
                _localizationTexts.Add(item.Key, item.Value);
            }
        }

        void LoadUiSprites()
        {
            _localizationSprites = new Dictionary<string, Sprite>();
            var uiSpritesPath = Path.Combine(DravezaPaths.LocalizedUiSpritesPath, CurrentLanguage.ToString());
            var sprites = Resources.LoadAll<Sprite>(uiSpritesPath);
            foreach (var sprite in sprites)
            {
                _localizationSprites[sprite.name] = sprite;
            }
        }

        void LoadSplashScreens()
        {
            _localizationSplashScreens = new Dictionary<string, Sprite>();
            var splashScreensPath = Path.Combine(DravezaPaths.LocalizedSplashScreensPath, CurrentLanguage.ToString());
            var splashScreens = Resources.LoadAll<Sprite>(splashScreensPath);
            foreach (var splashScreen in splashScreens)
            {
                _localizationSplashScreens[splashScreen.name] = splashScreen;
            }
        }

        public string GetLocalizedText(string key)
        {
            // A missing key yields an empty string rather than throwing; the sprite getters below
            // yield null instead.
            return _localizationTexts.ContainsKey(key) ? _localizationTexts[key] : string.Empty;
        }

        public Sprite GetLocalizedSprite(string key)
        {
            return _localizationSprites.ContainsKey(key) ? _localizationSprites[key] : null;
        }

        public Sprite GetLocalizedSplashScreen(string key)
        {
            return _localizationSplashScreens.ContainsKey(key) ? _localizationSplashScreens[key] : null;
        }

        /// <summary>
        /// Takes a full Resources path and ignores CurrentLanguage; Resources.Load returns null
        /// when nothing is found there.
        /// </summary>
        public Sprite LoadAndGetLocalizedSingleSprite(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Example: for character name C in English, sprites load from the quotes base path, then
        /// C, then English, then the negative or positive folder name. All negative quotes come
        /// before all positive ones, and an empty folder adds none.
        /// </summary>
        public List<Quote> GetLocalizedQuotes(string characterName)
        {
            var quotes = new List<Quote>();
            var visitorQuotesPath = Path.Combine(DravezaPaths.LocalizedVisitorsQuotesPath, characterName);
            var localizedPath = Path.Combine(visitorQuotesPath, CurrentLanguage.ToString());
            var negativePath = Path.Combine(localizedPath, DravezaPaths.NegativeQuoteDirName);
            var positivePath = Path.Combine(localizedPath, DravezaPaths.PositiveQuoteDirName);
            var negativeSprites = Resources.LoadAll<Sprite>(negativePath).ToList();
            var positiveSprites = Resources.LoadAll<Sprite>(positivePath).ToList();
            foreach (var negativeSprite in negativeSprites)
            {
                quotes.Add(new Quote {Sprite = negativeSprite, QuoteType = QuoteType.Negative});
            }
            foreach (var positiveSprite in positiveSprites)
            {
                quotes.Add(new Quote {Sprite = positiveSprite, QuoteType = QuoteType.Positive});
            }
            return quotes;
        }
    }
}
