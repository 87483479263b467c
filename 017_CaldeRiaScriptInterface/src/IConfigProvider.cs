/*
 * Reads and writes the electricity price, either the global value or the value stored under a
 * profile name.
 */
namespace CaldeRia.ScriptInterface
{
    public interface IConfigProvider
    {
        double GetElectricityPrice();

        double GetProfileElectricityPrice(string profileName);

        void SetElectricityPrice(double valueLocal);

        void SetProfileElectricityPrice(string profileName, double valueLocal);
    }
}
