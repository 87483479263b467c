namespace GARVARO.Infrastructure
{
    /// <summary>
    /// A setting that is on, off, or left to its default.
    /// </summary>
    public enum ThreeState
    {
        Default,
        Enabled,
        Disabled,
    }
}
