/*
 * Base for components that set a localized value looked up by Key.
 */
using UnityEngine;

namespace GameResources.Scripts.Localization.Localizators
{
    public abstract class Localizator : MonoBehaviour
    {
        public string Key;
        

        protected abstract void Localize();
    }
}
