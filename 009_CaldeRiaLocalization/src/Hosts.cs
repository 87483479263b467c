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

// Namespaces named in using lines; nothing in them is used.
namespace CaldeRia.Localization.Dictionary
{
}

namespace CaldeRia.Localization.Translators
{
}
