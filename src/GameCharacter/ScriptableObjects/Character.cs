/*
 * A ScriptableObject asset, made from the New Character menu entry, that names a character, holds
 * its Spine skeleton data and a list of quotes, and picks quotes at random.
 */
using System.Collections.Generic;
using GameResources.Scripts.GameCharacter.Quotes;
using GameResources.Scripts.Localization;
using Spine.Unity;
using UnityEngine;

namespace GameResources.Scripts.GameCharacter.ScriptableObjects
{
    [CreateAssetMenu(fileName = "New Star", menuName = "New Character", order = 1)]
    public class Character : ScriptableObject
    {
        public string Name;
        public SkeletonDataAsset SkeletonDataAsset;
        public List<Quote> _quotes;

        public Quote GetQuoteOfType(QuoteType quoteType)
        {
            var randomIndex = GetRandomIndex();

            // Keeps drawing random indices until the quote found has the requested type, so the
            // list must hold at least one quote of that type.
            while (_quotes[randomIndex].QuoteType != quoteType)
            {
                randomIndex = Random.Range(0, _quotes.Count);
            }

            return _quotes[randomIndex];
        }

        public Quote GetRandomQuote()
        {
            return _quotes[GetRandomIndex()];
        }

        private int GetRandomIndex()
        {
            return Random.Range(0, _quotes.Count);
        }

        public void Localize()
        {
            // Replaces the whole list with the localized quotes looked up by Name.
            _quotes = LocalizationManager.Instance.GetLocalizedQuotes(Name);
        }
        
    }
}
