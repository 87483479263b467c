// The key decoders the resource classes call; their encoded strings are not in the assembly,
// so each one returns the id it was given, as text.
namespace CaldeRia.Localization
{
    internal static class StringDecoder
    {
        public static string Decode(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace GARVARO.Infrastructure
{
    internal static class l
    {
        public static string av(int id)
        {
            return CaldeRia.Localization.StringDecoder.Decode(id);
        }
    }
}

internal static class l
{
    public static string av(int id)
    {
        return CaldeRia.Localization.StringDecoder.Decode(id);
    }
}
