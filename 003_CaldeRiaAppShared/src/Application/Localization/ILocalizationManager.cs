/*
 * Declares language setup: Initialize takes a language code and returns a string, and
 * TemporaryLanguageChange switches language.
 */
namespace CaldeRia.App.Shared.Application.Localization
{
    public interface ILocalizationManager
    {
        string Initialize(string languageCode);

        void TemporaryLanguageChange(string languageCode);
    }
}
