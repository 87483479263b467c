/*
 * Returns the outside temperature for a latitude and longitude by asking the weather manager
 * registered in ObjectContainer, passing 0 as the third argument and keeping only the Temperature
 * field of the result.
 */
using CaldeRia.App.Shared.Integrations.Weather;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.ScriptInterface;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System.Timers;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Features
{
    public class IntegrationProvider : IIntegrationProvider
    {
        public IntegrationProvider()
        {
        }

        public double GetOutsideTemperature(string latitude, string longitude)
        {
            var output = ObjectContainer.Get<IWeatherManager>().GetTemperature(latitude, longitude,0);
            return output.Temperature;
        }
    }
}
