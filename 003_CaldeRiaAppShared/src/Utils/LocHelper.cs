using System;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Utils
{
    /// <summary>
    /// Display names of enum values: the text stored under the enum's name followed by the
    /// value's name (for example CompareOperationTypeEquals).
    /// </summary>
    public static class LocHelper
    {
        public static string Get(Enum value)
        {
            return Loc.GetString(value.GetType().Name + value);
        }
    }
}
