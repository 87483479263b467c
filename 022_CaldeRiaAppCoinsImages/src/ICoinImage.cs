namespace CaldeRia.App.Coins.Images
{
    /// <summary>
    /// Marks the coin logo cache.
    /// </summary>
    public interface ICoinImage
    {
    }
}
