/*
 * Makes display forms of a pool URL by plain string slicing: the URL without its scheme, that text
 * without its port, or just the port part. Each helper returns an empty string for null or empty
 * input.
 */
using System;
using CaldeRia.Infrastructure.Json;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components
{
    public class MiningFormat
    {
        public static string GetDisplayUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            var sval = url;
            const string schemeDelimiter = @"//";

            int indexScheme = url.IndexOf(schemeDelimiter, 0, StringComparison.Ordinal);

            if (indexScheme >= 0)
            {
                sval = url.Substring(indexScheme + schemeDelimiter.Length);
            }

            return sval;
        }

        public static string GetDisplayUrlWithoutPort(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            var sval = GetDisplayUrl(url);

            const string portDelimiter = @":";

            // Cuts at the first colon of the text with the scheme already removed, so "host:3333"
            // gives "host". Stripping the scheme first keeps the scheme's own colon from being
            // taken as the port delimiter.
            var indexPort = sval.IndexOf(portDelimiter, 0, StringComparison.Ordinal);

            if (indexPort >= 0)
            {
                sval = sval.Substring(0, indexPort);
            }

            return sval;
        }

        public static string GetDisplayUrlPortSuffix(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            var sval = GetDisplayUrl(url);
            const string portDelimiter = @":";

            var indexPort = sval.IndexOf(portDelimiter, 0, StringComparison.Ordinal);

            // The suffix keeps the colon, giving ":3333" for the example above. It is empty when
            // no colon remains.
            sval = indexPort >= 0 ? sval.Substring(indexPort) : string.Empty;

            return sval;
        }
    }
}
