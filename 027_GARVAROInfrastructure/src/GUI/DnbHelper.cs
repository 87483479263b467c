using System.Drawing;
using DevComponents.DotNetBar;

namespace GARVARO.Infrastructure.GUI
{
    /// <summary>
    /// Static helpers for DotNetBar controls; the instance constructor has no use.
    /// </summary>
    public class DnbHelper
    {
        public DnbHelper()
        {
        }

        /// <summary>
        /// Sets background image to a DNB PanelEx in simulated-stretch mode: resizing the image to fit the panel and leave not filled areas as transparent
        /// </summary>
        /// <param name="image">Image ot be displayed</param>
        /// <param name="panel">DNB PanelEx where image will be displayed</param>
        public static void SetPanelExFillImage(Image image, PanelEx panel)
        {
            // Null image or panel is ignored silently and the panel keeps its old background.
            if (image == null || panel == null)
                return;
            var expandFirst = false;

            var w = 0;
            var h = 0;
            var x = 0;
            var y = 0;

            // A zero-height image or panel makes these divisions yield infinity or NaN, so callers
            // should only pass sized panels.
            var imageAspect = (float)image.Width / image.Height;
            var panelAspect = (float)panel.Width / panel.Height;

            // A wider image than the panel is scaled to the panel width and centred vertically;
            // otherwise it is scaled to the height and centred horizontally. E.g. a 100x200 image
            // in a 300x300 panel becomes 150x300 at x = 75.
            if (imageAspect > panelAspect)
                expandFirst = true;

            if (expandFirst)
            {
                w = panel.Width;
                h = (int)(image.Height * ((float)panel.Width / image.Width));
                y = panel.Height / 2 - h / 2;
            }
            else
            {
                w = (int)(image.Width * ((float)panel.Height / image.Height));
                h = panel.Height;
                x = panel.Width / 2 - w / 2;
            }
            
            // The bitmap only covers the offset plus the image, so the leading margin stays
            // transparent and the trailing margin is simply outside the bitmap.
            var bmp = new Bitmap(w + x, h + y);
            bmp.SetResolution(72, 72);
            
            using (Graphics gr = Graphics.FromImage(bmp))
            {
                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gr.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                gr.DrawImage(image, new Rectangle(x, y, w, h), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
            }

            // TopLeft keeps the margin drawn into the bitmap as the centring offset; a centring
            // position would shift it twice.
            panel.Style.BackgroundImagePosition = eBackgroundImagePosition.TopLeft;
            panel.Style.BackgroundImage = bmp;
        }

    }
}
