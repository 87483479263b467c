/*
 * Supplies coin pictures at 48 and 16 pixels, plus their indexes in two image collections.
 * GetCoinImage does the main work: it tries an embedded resource, then a PNG on disk, and falls
 * back to a placeholder, keeping found bitmaps in a concurrent cache. Small images and collection
 * indexes are all built on top of it. StoreImageToDisk writes a file and evicts that name from
 * both bitmap caches so the next lookup rereads it, and the Base64 methods wrap the disk load and
 * store.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Components.Currency;
using BriraRex.GUI.Dx;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.GUI;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Coins.Images
{
    public class CoinImage : CaldeRia.Infrastructure.Components.Currency.ICoinImageData, ICoinImage 
    {
        /// <summary>
        /// Shared by every instance and returned by GetCoinImage when nothing is found, unless
        /// returnNullIfNotFound is set.
        /// </summary>
        public static Image UnknownCoin48;
        
        static CoinImage()
        {
            UnknownCoin48 = Resources.UnknownCoin48;
        }
        /// <summary>
        /// Embedded images are keyed by resource name and disk images by the raw short name, so
        /// "BTC" may be held under both "btc" and "BTC".
        /// </summary>
        private readonly ConcurrentDictionary<string, Bitmap> coinImgCache = new ConcurrentDictionary<string, Bitmap>();
        /// <summary>
        /// Keyed by short name and holding 16x16 copies made from the 48-pixel image.
        /// </summary>
        private readonly ConcurrentDictionary<string, Bitmap> coinImgSmallCache = new ConcurrentDictionary<string, Bitmap>();
        
        /// <summary>
        /// Holds the boolean that the disk probe in GetCoinImage returns for a short name.
        /// </summary>
        private readonly LazyCacheDict<string, bool> imageFileExistsCacheDict = new LazyCacheDict<string,bool>(TimeSpan.FromSeconds(15));

        private CoinImageCollection48 coinImageCollection48 = new CoinImageCollection48();

        /// <summary>
        /// Will return image collection
        /// </summary>
        /// <returns>DxImage collection with various images</returns>
        public CoinImageCollection48 GetCoinImageCollection48()
        {
            return coinImageCollection48;
        }

        private readonly DxImageCollection ic16;
        private readonly DxImageCollection ic48;

        public CoinImage(DxImageCollection ic16, DxImageCollection ic48)
        {
            this.ic16 = ic16;
            this.ic48 = ic48;
        }

        /// <summary>
        /// Returns -1 for a null coin or name; otherwise it reuses the index already registered
        /// under the short name or adds the image. Because GetCoinImage falls back to the
        /// placeholder, an unknown coin gets the placeholder registered under its own name.
        /// </summary>
        public int GetSmallCoinIndex(CoinBase coin)
        {
            var index = -1;

            if (coin != null && coin.ShortName != null)
            {
                index = ic16.GetIndex(coin.ShortName);

                if (index == -1)
                {
                    var img = GetSmallCoinImage(coin);
                    index = ic16.AddImage(coin.ShortName, img);
                }
            }

            return index;
        }

        /// <summary>
        /// Same steps as GetSmallCoinIndex, against the 48-pixel collection.
        /// </summary>
        public int GetCoinIndex(CoinBase coin)
        {
            var index = -1;

            if (coin != null && coin.ShortName != null)
            {
                index = ic48.GetIndex(coin.ShortName);

                if (index == -1)
                {
                    var img = GetCoinImage(coin);
                    index = ic48.AddImage(coin.ShortName, img);
                }
            }
            
            return index;
        }

        /// <summary>
        /// With emptyIfUndefined set, a null coin or one whose IsAny is false yields null instead
        /// of the placeholder.
        /// </summary>
        public Image GetCoinImageBySize(CoinBase coin, bool isSmall, bool emptyIfUndefined)
        {
            if (emptyIfUndefined)
            {
                if(coin == null || coin.IsAny == false)
                    return null;
            }

            if (isSmall)
                return GetSmallCoinImage(coin);

            return GetCoinImage(coin);
        }

        /// <summary>
        /// The index counterpart: it returns -1 in the same cases.
        /// </summary>
        public int GetCoinIndexBySize(CoinBase coin, bool isSmall, bool emptyIfUndefined)
        {
            if (emptyIfUndefined)
            {
                if (coin == null || coin.IsAny == false)
                    return -1;
            }

            if (isSmall)
                return GetSmallCoinIndex(coin);

            return GetCoinIndex(coin);
        }

      
        /// <summary>
        /// The cache is used only when a short name exists, so a null coin gets a freshly resized
        /// placeholder on each call.
        /// </summary>
        public Image GetSmallCoinImage(CoinBase coin)
        {
            if (coin != null && coin.ShortName != null)
            {
                Bitmap cachedImg; 
                if (this.coinImgSmallCache.TryGetValue(coin.ShortName, out cachedImg))
                {
                    return cachedImg;
                }
            }

            var img = ((Bitmap)GetCoinImage(coin)).ResizeBitmap(16, 16);
            if (coin != null && coin.ShortName != null)
            {
                // If two threads race, the later bitmap replaces the earlier one.
                coinImgSmallCache.AddOrUpdate(coin.ShortName, img, (oldkey, oldvalue) => img);
            }
            return img;
        }

        public Image GetCoinImage(CoinBase coin, bool returnNullIfNotFound = false)
        {
            #region Trying to get embedded info
            if (coin != null && coin.ShortName != null)
            {
                string resourceName = null;

                // Special coins use "unspecified" plus the lowercased name with spaces, hyphens,
                // parentheses and plus signs stripped, e.g. "Foo (X+)" becomes "unspecifiedfoox".
                if(coin.Class == CoinClass.Special)
                    resourceName = "unspecified" + coin.ShortName.ToLower().Replace(" ", "").Replace("-", "").Replace("(", "").Replace(")", "").Replace("+", "");
                else
                {
                    // Other coins use the lowercased name, so "0Ghost" looks up "_0ghost".
                    resourceName = coin.ShortName.ToLower();
                    if (resourceName.StartsWith("0", StringComparison.Ordinal)) // 0Ghost
                        resourceName = "_" + resourceName;
                }

                Bitmap cachedImg = null;
                if (resourceName != null)
                {
                    if (this.coinImgCache.TryGetValue(resourceName, out cachedImg))
                        return cachedImg;
                }


                // A missing resource and a non-bitmap object both give null here and fall through
                // to the disk lookup.
                var img = CoinImages.ResourceManager.GetObject(resourceName) as Bitmap;
                if (img != null)
                {
                    coinImgCache.AddOrUpdate(resourceName, img, (oldkey, oldvalue) => img);
                    return img;
                }
            }
            #endregion
            
            #region Getting image from disk
            {
                Bitmap cachedImg = null;


                // Reached when no embedded image was found; a null or empty name skips straight to
                // the fallback.
                var shortName = coin?.ShortName;
                if (!string.IsNullOrEmpty(shortName))
                {
                    
                        try
                        {
                        
                            if (this.coinImgCache.TryGetValue(shortName, out cachedImg))
                            return cachedImg;
                        
                            // The factory loads the file and caches any bitmap it finds, storing
                            // only whether one was found. The bitmap reaches the caller through
                            // the coinImgCache check that follows.
                            imageFileExistsCacheDict.Get(shortName, ()=>
                            {

                                var img = GetImageFromDisk(shortName);
                                if (img != null) coinImgCache.AddOrUpdate(shortName, img, (oldkey, oldvalue) => img);
                                    return img != null;
                            });

                            if (coinImgCache.TryGetValue(shortName, out cachedImg))
                            {
                                // On a hit the existence entry is dropped, since the bitmap itself
                                // is now cached under the same key.
                                imageFileExistsCacheDict.Remove(shortName);
                                return cachedImg;
                            }
                        }
                        catch (Exception ex)
                        {
                            // must ignore as this may be result of accessing file while another process is storing newer file
                        }
                    }
            }
            #endregion 

            if (returnNullIfNotFound == false)
                return UnknownCoin48;
            else
                return null;
        }

        /// <summary>
        /// The application folder is checked before the storage folder, so a PNG there takes
        /// precedence. Each source image is disposed after being resized to 48x48, which releases
        /// the file that Image.FromFile holds open.
        /// </summary>
        public Bitmap GetImageFromDisk(string shortName)
        {
            Bitmap img = null;
            


            var missingFilePath = GetPngPathInFolder(IOHelper.GetApplicationPathWithoutFilename(), shortName);
            var coinFilePath = GetPngPathInFolder(ObjectContainer.Get<IStorageManager>().GetStoragePath(), shortName);

            if (missingFilePath != null && System.IO.File.Exists(missingFilePath))
            {
                using (var srcImg = (Bitmap)Image.FromFile(missingFilePath))
                    img = srcImg.ResizeBitmap( 48, 48);
            }
            else if (coinFilePath != null && System.IO.File.Exists(coinFilePath))
            {
                using (var srcImg = (Bitmap)Image.FromFile(coinFilePath))
                    img = srcImg.ResizeBitmap(48, 48);
            }

            return img;
        }

        /// <summary>
        /// Only the two bitmap caches are evicted. The ic16/ic48 entries and the existence entry
        /// for this name stay as they are.
        /// </summary>
        public void StoreImageToDisk(byte[] bytes, string shortName)
        {
            var coinFilePath = GetPngPathInFolder(ObjectContainer.Get<IStorageManager>().GetStoragePath(), shortName);
            if (coinFilePath == null)
                throw new ArgumentException("Coin image file name must refer to a file inside the storage folder.", nameof(shortName));
            System.IO.File.WriteAllBytes(coinFilePath, bytes);
            Bitmap removedImg;
            coinImgCache.TryRemove(shortName, out removedImg);
            coinImgSmallCache.TryRemove(shortName, out removedImg);
        }

        /// <summary>
        /// Resolves name plus ".png" under the folder, using the current directory when the folder
        /// is null or empty, and returns null unless the result stays inside it. For example,
        /// folder C:\data with name "..\x" resolves to C:\x, which lacks the prefix C:\data\. The
        /// trailing separator keeps C:\data2 from matching C:\data.
        /// </summary>
        private static string GetPngPathInFolder(string folder, string shortName)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            var filePath = Path.GetFullPath(Path.Combine(basePath, shortName + ".png"));
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? basePath : basePath + Path.DirectorySeparatorChar;
            return filePath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? filePath : null;
        }

        /// <summary>
        /// Returns null when no file exists. The bytes come from re-encoding the resized 48-pixel
        /// bitmap, not from the file as stored.
        /// </summary>
        public string LoadImageBase64FromDisk(string shortName)
        {
            string dataBase64 = null;
            var img = GetImageFromDisk(shortName);
            if (img != null)
            {
                var bytes = img.ImageToByteArray();
                if (bytes != null)
                {
                    dataBase64 = Convert.ToBase64String(bytes);
                }
            }
            return dataBase64;
        }


        /// <summary>
        /// Null or empty input does nothing. Malformed Base64, write failures and the
        /// ArgumentException for names outside the storage folder are logged instead of thrown.
        /// </summary>
        public void StoreImageBase64ToDisk(string base64Data, string shortName)
        {
            if (string.IsNullOrEmpty(base64Data) == false)
            {
                try
                {
                    var bytes = Convert.FromBase64String(base64Data);
                    this.StoreImageToDisk(bytes, shortName);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, null, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Initialised from the same resource manager as the embedded coin images, at 48x48.
    /// </summary>
    public class CoinImageCollection48 : DxImageCollection
    {
        public CoinImageCollection48()
        {
            this.Init(CoinImages.ResourceManager, 48, 48);
        }
    }
}
