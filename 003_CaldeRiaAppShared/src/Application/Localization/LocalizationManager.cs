using System.Globalization;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.Localization
{
    /// <summary>
    /// Sets the language of the string resources. An empty or unknown language code leaves them
    /// on the system's language; a language without translations reads the English texts.
    /// </summary>
    public class LocalizationManager : ILocalizationManager
    {
        /// <summary> Returns the name of the language now in use. </summary>
        public string Initialize(string languageCode)
        {
            TemporaryLanguageChange(languageCode);
            return (LStrings.Culture ?? CultureInfo.CurrentUICulture).Name;
        }

        public void TemporaryLanguageChange(string languageCode)
        {
            CultureInfo culture = null;
            if (!string.IsNullOrEmpty(languageCode))
            {
                try
                {
                    culture = CultureInfo.GetCultureInfo(languageCode);
                }
                catch (CultureNotFoundException)
                {
                    Logger.LogWarning("Unknown language " + languageCode);
                }
            }
            LStrings.Culture = DisplayStrings.Culture = culture;
        }
    }
}
