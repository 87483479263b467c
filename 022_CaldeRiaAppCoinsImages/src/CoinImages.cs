using System.Resources;

namespace CaldeRia.App.Coins.Images
{
    /// <summary>
    /// Embedded coin logos, keyed by lower-case short name. The logos are lost, so the set is
    /// empty and logos come from PNG files on disk.
    /// </summary>
    internal static class CoinImages
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("CaldeRia.App.Coins.Images.CoinImages", typeof(CoinImages).Assembly);
                }

                return resourceManager;
            }
        }
    }
}
