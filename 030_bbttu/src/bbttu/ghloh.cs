/*
 * Extension helpers on hfcvk used by the Ed25519 code: repeated-multiplication powers, the nwsdz
 * bit test, byte-reversed export into a buffer, decimal parsing, and formatting to text.
 */
using System;
using System.Text;

namespace bbttu
{
    internal static class ghloh
    {
        /// <summary>
        /// Multiplies value in a loop power times; for example, value 3 and power 4 give 3·3·3·3 =
        /// 81. A zero value gives 0 even for power 0; otherwise power 0 gives 1.
        /// </summary>
        public static hfcvk dwoxn(this hfcvk value, hfcvk power)
        {
            hfcvk result = 1;
            if (value == 0)
            {
                return 0;
            }
            if (power == 0)
            {
                return 1;
            }
            while (true)
            {
                result *= value;
                if (power == 1)
                {
                    return result;
                }
                power -= 1;
            }
        }

        public static bool nwsdz(this hfcvk value)
        {
            return !value.vlimw;
        }

        public static void nuujo(this hfcvk value, byte[] target)
        {
            value.qoids(target, 0);
        }

        /// <summary>
        /// Writes the bytes of udopq(false) in reverse order starting at offset, with no bounds
        /// check, so target must have room. Bytes outside the written span are left unchanged.
        /// </summary>
        public static void qoids(this hfcvk source, byte[] target, int offset)
        {
            byte[] array = source.udopq(false);
            int sourceIndex = array.Length - 1;
            int targetIndex = offset;
            while (sourceIndex >= 0)
            {
                target[targetIndex++] = array[sourceIndex--];
            }
        }

        /// <summary>
        /// Decimal parse: "42" gives 0·10 + 4 = 4, then 4·10 + 2 = 42. An empty string gives 0, and
        /// any non-digit, including a sign, throws FormatException.
        /// </summary>
        public static hfcvk bwixl(string s)
        {
            hfcvk result = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c < '0' || c > '9')
                {
                    throw new FormatException("Not a base10 number.");
                }
                result *= 10;
                result += (c - '0');
            }
            return result;
        }

        /// <summary>
        /// "x" and "X" only change the case of ToString's text, "d" and "D" use ToDecimalString,
        /// and any other format falls back to ToString.
        /// </summary>
        public static string sqcou(this hfcvk value, string format)
        {
            if (format == "x")
            {
                return value.ToString().ToLower();
            }
            if (format == "X")
            {
                return value.ToString().ToUpper();
            }
            if (format == "d" || format == "D")
            {
                return value.ToDecimalString();
            }
            return value.ToString();
        }

        /// <summary>
        /// Splits value by 10 with cxiqw and prepends each digit, so 123 yields 3, 2, 1 and reads
        /// "123". Negatives go through vekpe first and get "-" prepended at the end.
        /// </summary>
        private static string ToDecimalString(this hfcvk value)
        {
            if (value == 0)
            {
                return "0";
            }
            StringBuilder stringBuilder = new StringBuilder();
            bool negative = value < 0;
            if (negative)
            {
                value = value.vekpe();
            }
            while (value > 0)
            {
                hfcvk digit;
                hfcvk.cxiqw(value, 10, out value, out digit);
                stringBuilder.Insert(0, digit.ToString());
            }
            if (negative)
            {
                stringBuilder.Insert(0, "-");
            }
            return stringBuilder.ToString();
        }
    }
}
