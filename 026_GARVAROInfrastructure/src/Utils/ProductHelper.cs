using System;

namespace GARVARO.Infrastructure.Utils
{
    /// <summary>
    /// The product the library runs in: its texts put in the product's words, and the file name of
    /// its setup, as the program sets them at start.
    /// </summary>
    public static class ProductHelper
    {
        private static Func<string, string> textConverter = text => text;
        private static string targetFileName = string.Empty;

        public static void Init(Func<string, string> convertText, string setupFileName)
        {
            textConverter = convertText;
            targetFileName = setupFileName;
        }

        public static string ConvertText(string text)
        {
            return textConverter(text);
        }

        /// <summary> The file name of the product's setup among a release's files. </summary>
        public static string GetTargetFileName()
        {
            return targetFileName;
        }
    }
}
