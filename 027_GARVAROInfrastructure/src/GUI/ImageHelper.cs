using System.Drawing;
using System.IO;

namespace GARVARO.Infrastructure.GUI
{
    public static class ImageHelper
    {
        /// <summary> The icon as the bytes of an .ico file. </summary>
        public static byte[] IconToByteArray(Icon icon)
        {
            using (var stream = new MemoryStream())
            {
                icon.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
