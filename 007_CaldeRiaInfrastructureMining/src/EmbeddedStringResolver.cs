using System.Globalization;

namespace CaldeRia.Infrastructure.Mining
{
    /// <summary>
    /// Lookup of this assembly's hidden strings by id. The string table is not part of the build, so
    /// the id itself comes back, as text.
    /// </summary>
    public static class EmbeddedStringResolver
    {
        public static string LookupString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
