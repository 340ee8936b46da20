namespace GameResources.Scripts.Game
{
    /// <summary>
    /// The kind of tap that Tap raises with TapEvent.
    /// </summary>
    public enum TapType
    {
        Positive,
        Negative,
        Empty
    }
}
