using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Infrastructure
{
    /// <summary>
    /// The library helpers this assembly calls in extension form.
    /// </summary>
    internal static class HelperExtensions
    {
        public static string ReplaceCaseInsensitive(this string text, string oldValue, string newValue)
        {
            return StringHelper.ReplaceCaseInsensitive(text, oldValue, newValue);
        }

        public static string RemovePortPart(this string hostname)
        {
            return NetHelper.RemovePortPart(hostname);
        }

        public static int ToInt32(this double value)
        {
            return SafeConvert.ToInt32(value);
        }
    }
}

namespace CaldeRia.Infrastructure
{
    using System;
    using GARVARO.Infrastructure.ReleaseManagement;

    /// <summary>
    /// Version comparison in the form this assembly calls it: the second version as text, as it
    /// is stored in the software definition.
    /// </summary>
    internal static class VersionHelper
    {
        public static VersionState CompareVersion(Version first, string second)
        {
            Version.TryParse(second, out Version secondVersion);
            return GARVARO.Infrastructure.Utils.VersionHelper.CompareVersion(first, secondVersion);
        }
    }
}
