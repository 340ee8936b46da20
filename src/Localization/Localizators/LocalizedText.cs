/*
 * On Start, writes the text for Key into the UI Text on this object; an unknown key leaves it
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameResources.Scripts.Localization.Localizators
{
    public class LocalizedText : Localizator
    {
        void Start()
        {
            Localize();
        }
        protected override void Localize()
        {
            var text = GetComponent<Text>();
            text.text = LocalizationManager.Instance.GetLocalizedText(Key);
        }
    }
}
