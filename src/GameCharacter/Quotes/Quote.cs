/*
 * Pairs a quote sprite with its QuoteType, which is Positive unless set otherwise.
 */
using System;
using UnityEngine;

namespace GameResources.Scripts.GameCharacter.Quotes
{
    [Serializable]
    public class Quote
    {
        public Sprite Sprite;

        public QuoteType QuoteType = QuoteType.Positive;
    }
}
