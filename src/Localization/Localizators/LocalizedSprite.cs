/*
 * On Start, sets the SpriteRenderer on this object to the sprite named Key in the loaded language,
 * or to null when missing.
 */
using UnityEngine;

namespace GameResources.Scripts.Localization.Localizators
{
    public class LocalizedSprite : Localizator
    {
        void Start()
        {
            Localize();
        }
        protected override void Localize()
        {
            var spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = LocalizationManager.Instance.GetLocalizedSprite(Key);
        }
    }
}
