using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace GARVARO.Infrastructure.GUI
{
    public static class ImageHelper
    {
        /// <summary> The icon as the bytes of an .ico file; null for no icon. </summary>
        public static byte[] IconToByteArray(Icon icon)
        {
            if (icon == null) return null;
            using (var stream = new MemoryStream())
            {
                icon.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary> A new bitmap of the given size with the image drawn into it. </summary>
        public static Bitmap ResizeBitmap(this Bitmap bitmap, int width, int height)
        {
            var result = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(bitmap, 0, 0, width, height);
            }
            return result;
        }

        /// <summary> The image as the bytes of a PNG file. </summary>
        public static byte[] ImageToByteArray(this Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
