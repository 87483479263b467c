using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BriraRex.GUI.Dx;
using CaldeRia.App.Coins.Images;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Components.Currency;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    public class CoinImageTests
    {
        private static void WithStorage(Action<string, CoinImage> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "coin-images-" + Guid.NewGuid().ToString("N"));
            ObjectContainer.Reset();
            ObjectContainer.AddSingleton<IStorageManager>(new StorageManager(dir, dir));
            try
            {
                test(dir, new CoinImage(new DxImageCollection(), new CoinImageCollection48()));
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }

        private static string Png(int size, Color color)
        {
            using (var bitmap = new Bitmap(size, size))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(color);
                bitmap.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        private static Coin NewCoin(string shortName)
        {
            return new Coin(CoinClass.PreDefined) { ShortName = shortName, Name = shortName };
        }

        [Fact]
        public void StoredLogosAreServedAt48And16AndCached_AnUnknownCoinGetsThePlaceholder()
        {
            WithStorage((dir, images) =>
            {
                images.StoreImageBase64ToDisk(Png(64, Color.Red), "ALP");
                images.StoreImageBase64ToDisk(Png(32, Color.Blue), "BET");
                Coin alp = NewCoin("ALP"), bet = NewCoin("BET"), unknown = NewCoin("ZZZ");

                var big = (Bitmap)images.GetCoinImage(alp);
                var small = (Bitmap)images.GetSmallCoinImage(bet);

                Assert.Equal(new Size(48, 48), big.Size);
                Assert.Equal(Color.Red.ToArgb(), big.GetPixel(24, 24).ToArgb());
                Assert.Equal(new Size(16, 16), small.Size);
                Assert.Equal(Color.Blue.ToArgb(), small.GetPixel(8, 8).ToArgb());
                Assert.Same(big, images.GetCoinImage(alp));
                Assert.Same(small, images.GetSmallCoinImage(bet));
                Assert.Same(CoinImage.UnknownCoin48, images.GetCoinImage(unknown));
                Assert.Null(images.GetCoinImage(unknown, true));
                Assert.Equal(new[] { 0, 1, 0 }, new[] { images.GetCoinIndex(alp), images.GetCoinIndex(bet), images.GetCoinIndex(alp) });
                using (var stream = new MemoryStream(Convert.FromBase64String(images.LoadImageBase64FromDisk("BET"))))
                    Assert.Equal(new Size(48, 48), Image.FromStream(stream).Size);
            });
        }

        [Fact]
        public void AMissingLogoIsProbedAgainOnlyAfterItsWait()
        {
            WithStorage((dir, images) =>
            {
                Coin late = NewCoin("LAT");
                Assert.Same(CoinImage.UnknownCoin48, images.GetCoinImage(late));

                images.StoreImageBase64ToDisk(Png(48, Color.Green), "LAT");

                Assert.Same(CoinImage.UnknownCoin48, images.GetCoinImage(late));
                Assert.Equal(new Size(48, 48), images.GetImageFromDisk("LAT").Size);
            });
        }

        [Fact]
        public void ANewLogoForACoinReplacesTheCachedOne()
        {
            WithStorage((dir, images) =>
            {
                Coin coin = NewCoin("NEW");
                images.StoreImageBase64ToDisk(Png(48, Color.Red), "NEW");
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)images.GetCoinImage(coin)).GetPixel(24, 24).ToArgb());

                images.StoreImageBase64ToDisk(Png(48, Color.Blue), "NEW");

                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)images.GetCoinImage(coin)).GetPixel(24, 24).ToArgb());
            });
        }

        [Fact]
        public void NamesOutsideTheStorageFolderAndBadData_AreRefusedWithoutThrowing()
        {
            WithStorage((dir, images) =>
            {
                images.StoreImageBase64ToDisk(Png(48, Color.Red), "../escaped");
                images.StoreImageBase64ToDisk("not base64!", "BAD");

                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(dir), "escaped.png")));
                Assert.False(File.Exists(Path.Combine(dir, "BAD.png")));
                Assert.Null(images.GetCoinImageBySize(CoinBase.None, true, true));
                Assert.Equal(-1, images.GetCoinIndexBySize(null, false, true));
            });
        }
    }
}
