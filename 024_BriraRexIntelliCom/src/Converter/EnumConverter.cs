/*
 * Extension helpers that turn enum values into their numeric form or a name-plus-number display
 * string; two private helpers parse text or numbers into an enum with a fallback value.
 */
using System;

namespace BriraRex.IntelliCom.Converter
{
    public static class EnumConverter
    {
        private static T GetValue<T>(string text, T fallback, bool throwException) where T : struct
        {
            try
            {
                // Parsing ignores case, and the enum type comes from the runtime type of the
                // fallback.
                return (T)Enum.Parse(fallback.GetType(), text, true);
            } catch
            {
                if (throwException)
                {
                    throw;
                }
            }
            return fallback;
        }
        private static T GetValue<T>(int number, T fallback, bool throwException) where T : struct
        {
            var value = fallback;
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Not Enum:" + typeof(T).ToString());
            }
            // An undefined number yields the fallback unless throwException is set.
            if (!Enum.IsDefined(typeof(T), number))
            {
                if (throwException)
                {
                    throw new ArgumentException("Unknown number to convert to enumeration valeu: " + number.ToString());
                }
            }
            else
            {
                value = (T)Enum.ToObject(typeof(T), number);
            }
            return value;
        }

       
        /// <summary>
        /// cast from one value to another 
        /// </summary>
        public static T ToValue<T>(this Enum enumeration)
        {
            // ChangeType converts to the enum's underlying type and the cast then unboxes, so T
            // must be exactly that type: ToInt works for int-backed enums but throws
            // InvalidCastException for a byte-backed one.
            return (T)Convert.ChangeType(enumeration, enumeration.GetTypeCode());
        }

        public static int ToInt(this Enum enumeration)
        {
            return ToValue<int>(enumeration);
        }

        

        /// <summary>
        /// returns a long display string of the form SetPoint[99]
        /// </summary>
        public static string ToLongString(this Enum enumeration)
        {
            return string.Format("{0}[{1}]", enumeration.ToString(), enumeration.ToInt());
        }

    }
}
