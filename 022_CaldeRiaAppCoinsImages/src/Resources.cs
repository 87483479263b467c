using System.Drawing;

namespace CaldeRia.App.Coins.Images
{
    /// <summary>
    /// Images of this assembly. The unknown-coin logo is lost, so it is a blank image of its size.
    /// </summary>
    internal static class Resources
    {
        internal static Image UnknownCoin48
        {
            get { return new Bitmap(48, 48); }
        }
    }
}
