/*
 * Serializable containers for localization text: an array of key and value string pairs.
 */
using System;

namespace GameResources.Scripts.Localization.Data
{
    [Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] Items;
    }

    [Serializable]
    public class LocalizationItem
    {
        public string Key;
        public string Value;
    }
}
