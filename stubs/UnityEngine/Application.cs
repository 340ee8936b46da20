// Stand-in for Unity's Application and SystemLanguage (the Unity engine can't be had here).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// A folder in the user's data; the environment variable PERSISTENT_DATA_PATH points it
        /// elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameResources");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The language of the current UI culture.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                if (culture.Name.Length == 0)
                {
                    return SystemLanguage.Unknown;
                }
                var language = CultureInfo.GetCultureInfo(culture.TwoLetterISOLanguageName).EnglishName;
                return Enum.TryParse(language, out SystemLanguage found) ? found : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Hands the URL to the platform, which opens it outside the game; here it is printed.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }
}
