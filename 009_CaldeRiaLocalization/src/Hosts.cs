namespace CaldeRia.Localization.Hosts
{
    public static class Text
    {
        public static string Local_Host
        {
            get
            {
                return Loc.GetString("Local_Host");
            }
        }

        public static string Localhost
        {
            get
            {
                return Loc.GetString("Localhost");
            }
        }
    }
}

// A namespace named in using lines; nothing in it is used. A namespace reaches other
// assemblies only through a type, so it holds an empty one.
namespace CaldeRia.Localization.Dictionary
{
    internal static class NamespaceMarker
    {
    }
}
