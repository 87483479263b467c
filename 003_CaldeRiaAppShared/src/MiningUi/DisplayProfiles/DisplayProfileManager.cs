using GARVARO.Infrastructure.Utils;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.MiningUi.DisplayProfiles
{
    /// <summary>
    /// Formats the temperatures and miner counts shown in the miner list, the group headers and the
    /// device details.
    /// </summary>
    public class DisplayProfileManager
    {
        /// <summary>
        /// From these values a formatted temperature is shown in red.
        /// </summary>
        public const int HighDeviceTemperature = 80;
        public const int HighChipTemperature = 90;

        /// <summary>
        /// hideNoValue gives an empty text for a temperature of zero or below (no sensor);
        /// appendUnit adds the degree sign; format marks a high temperature in red.
        /// </summary>
        public string FormatTemperature(bool isChip, double temperature, bool hideNoValue, bool appendUnit, bool format = false)
        {
            if (temperature <= 0 && hideNoValue)
            {
                return string.Empty;
            }

            string text = ((int)System.Math.Round(temperature)).ToString() + (appendUnit ? " °C" : string.Empty);
            if (format && temperature >= (isChip ? HighChipTemperature : HighDeviceTemperature))
            {
                text = text.MakeRed();
            }
            return text;
        }

        public string FormatTemperatureList(bool isChip, List<int> temperatures, bool format)
        {
            return string.Join(" ", temperatures.Select(d => FormatTemperature(isChip, d, false, false, format))) + " °C";
        }

        /// <summary>
        /// "hashing/running/total"; with onlyHashing the count of hashing miners and the total.
        /// </summary>
        public string FormatGroupMinerNumbers(int hashingCount, int runningCount, int minerCount, bool onlyHashing)
        {
            return onlyHashing ? hashingCount + "/" + minerCount : hashingCount + "/" + runningCount + "/" + minerCount;
        }
    }
}
