using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GARVARO.Infrastructure.Utils
{
    /// <summary>
    /// Text helpers for parsing tool output; the Safe members return a fallback instead of throwing.
    /// </summary>
    public static class StringHelper
    {
        public static readonly string Newline = Environment.NewLine;
        public const string NotAvailable = "N/A";

        /// <summary> The text between start (null: the beginning) and the next end (null: the end); empty when start is missing. </summary>
        public static string SafeGetMiddlePart(string text, string start, string end, StringComparison comparison = StringComparison.Ordinal)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            int from = 0;
            if (!string.IsNullOrEmpty(start))
            {
                int index = text.IndexOf(start, comparison);
                if (index < 0) return string.Empty;
                from = index + start.Length;
            }
            return CutAtEnd(text, from, end, comparison);
        }

        /// <summary> As SafeGetMiddlePart, from the last occurrence of start. </summary>
        public static string SafeGetLastMiddlePart(string text, string start, string end, StringComparison comparison = StringComparison.Ordinal)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            int from = 0;
            if (!string.IsNullOrEmpty(start))
            {
                int index = text.LastIndexOf(start, comparison);
                if (index < 0) return string.Empty;
                from = index + start.Length;
            }
            return CutAtEnd(text, from, end, comparison);
        }

        private static string CutAtEnd(string text, int from, string end, StringComparison comparison)
        {
            int to = string.IsNullOrEmpty(end) ? -1 : text.IndexOf(end, from, comparison);
            return to < 0 ? text.Substring(from) : text.Substring(from, to - from);
        }

        /// <summary> The text from the first marker on; the whole text when there is no marker. </summary>
        public static string SafeGetTrailingString(string text, string marker)
        {
            int index = string.IsNullOrEmpty(text) || string.IsNullOrEmpty(marker) ? -1 : text.IndexOf(marker, StringComparison.Ordinal);
            return index < 0 ? text : text.Substring(index);
        }

        /// <summary> The text after the first marker; empty when there is none. </summary>
        public static string GetStringAfter(string text, string marker)
        {
            int index = text?.IndexOf(marker, StringComparison.Ordinal) ?? -1;
            return index < 0 ? string.Empty : text.Substring(index + marker.Length);
        }

        /// <summary> The text before the first marker; the whole text when there is none. </summary>
        public static string GetStringBefore(string text, string marker)
        {
            int index = text?.IndexOf(marker, StringComparison.Ordinal) ?? -1;
            return index < 0 ? text : text.Substring(0, index);
        }

        public static int SafeToInt(string text, int defaultValue = 0)
        {
            return int.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        /// <summary> The number made of the digits in the text (only the first run of them when firstNumberOnly). </summary>
        public static int SafeToIntOnlyDigits(string text, int defaultValue, bool firstNumberOnly)
        {
            if (string.IsNullOrEmpty(text)) return defaultValue;
            string digits = firstNumberOnly
                ? new string(text.SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).ToArray())
                : new string(text.Where(char.IsDigit).ToArray());
            return int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        /// <summary> Hex text, with or without 0x, as a number; 0 when it is not one. </summary>
        public static int SafeHexToInt(string text)
        {
            text = text?.Trim() ?? string.Empty;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) text = text.Substring(2);
            return int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value) ? value : 0;
        }

        /// <summary> Reads a number written with a point or a comma; 0 when it is not one. </summary>
        public static double GetDoubleInput(string text)
        {
            GetDoubleInput(text, out double value);
            return value;
        }

        public static bool GetDoubleInput(string text, out double value)
        {
            return double.TryParse(text?.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public static string MakeTextShorter(string text, int maxLength)
        {
            return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
        }

        /// <summary> Cuts the text and marks the cut with "..."; with dotsWithinMax the result stays within maxLength. </summary>
        public static string MakeTextShorterWithDots(string text, int maxLength, bool dotsWithinMax)
        {
            if (text == null || text.Length <= maxLength) return text;
            return text.Substring(0, dotsWithinMax ? Math.Max(0, maxLength - 3) : maxLength) + "...";
        }

        public static string ReplaceCaseInsensitive(string text, string oldValue, string newValue)
        {
            return Regex.Replace(text, Regex.Escape(oldValue), (newValue ?? string.Empty).Replace("$", "$$"), RegexOptions.IgnoreCase);
        }

        public static string EscapeRegexSpecialCharacters(string text)
        {
            return Regex.Escape(text);
        }

        public static string StringToBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }
    }
}
