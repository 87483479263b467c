/*
 * Reads and writes electricity prices for scripts, either the global profit-switching power cost
 * in ConfigData or that of a profit profile found by its Description.
 */
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.App.Shared.Settings;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    public class ConfigProvider : IConfigProvider
    {
        public ConfigProvider()
        {

        }

        public double GetElectricityPrice()
        {
            return ObjectContainer.Get<ConfigData>().ProfitSwitchingSettings.PowerCost;
        }

        public double GetProfileElectricityPrice(string profileName)
        {
            // Matches the Description exactly, so the comparison is case-sensitive and the first
            // match wins. When no profile matches, the global price is returned. The profile's
            // PowerCost is returned whether or not its override flag is set.
            ProfitProfile profileFound = ObjectContainer.Get<IProfitProfileCM>().GetAllCopy().Find(d => d.Description == profileName);

            if(profileFound != null)
            {
                return profileFound.PowerCost;
            }

            return GetElectricityPrice();
        }

        public void SetElectricityPrice(double valueLocal)
        {
            ObjectContainer.Get<ConfigData>().ProfitSwitchingSettings.PowerCost = valueLocal;
        }

        public void SetProfileElectricityPrice(string profileName, double valueLocal)
        {
            // An unknown profile name changes nothing and reports nothing.
            ProfitProfile profileFound = ObjectContainer.Get<IProfitProfileCM>().GetAllCopy().Find(d => d.Description == profileName);

            if(profileFound != null)
            {
                profileFound.OverridePowerCost = true;
                profileFound.PowerCost = valueLocal;
            }
        }
    }
}
