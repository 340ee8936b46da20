namespace GameResources.Scripts.GameCharacter.Quotes
{
    /// <summary>
    /// What a visitor's quote is: nothing said, a friendly line or a grumble.
    /// </summary>
    public enum QuoteType
    {
        None,
        Positive,
        Negative
    }
}
