namespace GARVARO.Infrastructure.Utils
{
    /// <summary> Text markup shown by the program's labels and grids. </summary>
    public static class MarkupHelper
    {
        public static string MakeBold(this string text)
        {
            return "<b>" + text + "</b>";
        }

        public static string MakeRed(this string text)
        {
            return MakeFormat(text, "red", false);
        }

        public static string MakeGray(string text)
        {
            return MakeFormat(text, "gray", false);
        }

        public static string MakeFormat(string text, string color, bool bold)
        {
            string result = string.IsNullOrEmpty(color) ? text : "<font color=\"" + color + "\">" + text + "</font>";
            return bold ? MakeBold(result) : result;
        }
    }
}
