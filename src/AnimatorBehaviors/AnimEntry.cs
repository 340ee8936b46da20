namespace GameResources.Scripts.AnimatorBehaviors
{
    /// <summary>
    /// When an animator behaviour acts: as its state is entered or as it is left.
    /// </summary>
    public enum AnimEntry
    {
        OnEnter,
        OnExit
    }
}
