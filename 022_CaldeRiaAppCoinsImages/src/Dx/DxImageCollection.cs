using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace BriraRex.GUI.Dx
{
    /// <summary>
    /// Keyed image collection of one image size, filled from a resource set's images and added to
    /// on demand.
    /// </summary>
    public class DxImageCollection
    {
        private readonly ImageList imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };

        /// <summary>
        /// Sets the image size and takes every image the resource manager holds, keyed by its
        /// resource name.
        /// </summary>
        public void Init(ResourceManager resourceManager, int width, int height)
        {
            this.imageList.ImageSize = new Size(width, height);
            ResourceSet set = resourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            if (set != null)
            {
                foreach (DictionaryEntry entry in set)
                {
                    if (entry.Value is Image image)
                    {
                        this.imageList.Images.Add((string)entry.Key, image);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when no image has that key.
        /// </summary>
        public int GetIndex(string key)
        {
            return this.imageList.Images.IndexOfKey(key);
        }

        public int AddImage(string key, Image image)
        {
            this.imageList.Images.Add(key, image);
            return this.imageList.Images.Count - 1;
        }
    }
}
