/*
 * Turns a DER-encoded distinguished name into a readable string. Format decodes the bytes into a
 * list of relative names, FormatRelativeName joins the attributes of one relative name, and
 * FormatAttribute writes each attribute as a type label, an equals sign and either text or a '#'
 * hex dump of the raw value bytes. All methods are static and share no state.
 */
namespace bbttu
{
    using System;
    using System.Text;
    using Rebex.Security.Certificates;

    /// <summary>
    /// Represents helper class for the <see cref="DistinguishedName"/> class. It formats the ASN.1 encoded name as a string.
    /// </summary>
    internal class DistinguishedNameFormatter
    {
        private const string OidPrefix = "OID.";

        private const string AssignmentSign = "=";
        private const string RelativeNameSeparator = ", ";
        private const string AttributeSeparator = " + ";

        public static string Format(byte[] value)
        {
            // Null or empty input returns an empty string before any decoding is attempted.
            if (value == null || value.Length == 0)
            {
                return string.Empty;
            }

            cljqu names = new cljqu();
            DerDecoder.wwyqv(names, value);
            StringBuilder stringBuilder = new StringBuilder();
            bool flag = true;
            // Relative names are written from the last decoded to the first, so names decoded as
            // A, B, C come out as "C, B, A"; the flag keeps a separator off the front.
            for (int i = names.Count - 1; i >= 0; i--)
            {
                if (!flag)
                {
                    stringBuilder.Append(RelativeNameSeparator);
                }
                stringBuilder.Append(FormatRelativeName(names[i]));
                flag = false;
            }
            return stringBuilder.ToString();
        }

        private static string FormatRelativeName(khqoo name)
        {
            // An empty relative name throws rather than producing an empty segment between
            // separators.
            if (name.Count == 0)
            {
                throw new aprdh("Distinguished name in binary format is not correct. Missing 'Attribute Type and Value' part in Relative Distinguished Name.");
            }

            bool flag = true;
            string separator = AttributeSeparator;

            StringBuilder stringBuilder = new StringBuilder();
            // Attributes keep their decoded order and are joined with " + ", so attributes X and Y
            // give "X + Y".
            for (int i = 0; i < name.Count; i++)
            {
                if (!flag)
                {
                    stringBuilder.Append(separator);
                }

                stringBuilder.Append(FormatAttribute(name[i]));
                flag = false;
            }
            return stringBuilder.ToString();
        }

        private static string FormatAttribute(wvpzx attribute)
        {
            StringBuilder stringBuilder = new StringBuilder();
            gorqf value = gorqf.skgbq(attribute.idndj.Value);
            stringBuilder.Append(value.uczvl);
            stringBuilder.Append(AssignmentSign);
            // When the type label contains "OID." in any letter case, the value is always written
            // as hex, even if it could be read as text.
            if (value.uczvl.IndexOf(OidPrefix, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                AppendHex(attribute, stringBuilder);
            }
            else
            {
                string symbol = CcpString.jonkk(attribute.okjkk).qdgzt;
                // When CcpString.jonkk yields no text (qdgzt is null), the raw bytes fall back to
                // hex as well.
                if (symbol == null)
                {
                    AppendHex(attribute, stringBuilder);
                }
                else
                {
                    stringBuilder.Append(QuoteIfNeeded(symbol));
                }
            }

            return stringBuilder.ToString();
        }

        private static void AppendHex(wvpzx attribute, StringBuilder builder)
        {
            builder.Append('#');
            // BitConverter writes bytes as uppercase pairs joined by dashes; removing the dashes
            // turns {0x0C, 0x03} into "#0C03".
            builder.Append(BitConverter.ToString(attribute.okjkk).Replace("-", ""));
        }

        /// <summary>
        /// Only a double quote, a comma or a backslash triggers quoting. The value is wrapped
        /// with inner double quotes and backslashes escaped, so a,b becomes "a,b".
        /// </summary>
        private static string QuoteIfNeeded(string value)
        {
            bool flag = false;
            for (int i = 0; i < value.Length; i++)
            {
                switch (value[i])
                {
                    case '"':
                    case ',':
                    case '\\':
                        flag = true;
                        break;
                }
            }
            if (flag)
            {
                // Backslashes are doubled before quotes are escaped, so the backslash added in
                // front of a quote is not doubled again: a"b becomes "a\"b".
                return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            }
            return value;
        }
    }
}
