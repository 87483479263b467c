/*
 * Declares one lookup of the outside temperature, with latitude and longitude passed as strings.
 */
namespace CaldeRia.ScriptInterface
{
    public interface IIntegrationProvider
    {
        double GetOutsideTemperature(string latitude, string longitude);
    }
}
