/*
 * Contract for weather data: temperature samples for coordinates, conversion of UTC times and
 * database timestamps to weather timestamps, and reading or updating samples.
 */
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Integrations.Weather
{
    public interface IWeatherManager
    {
        void PossibleRun();
        /// <summary>
        /// defaultValue defaults to double.NaN, which can only be detected with double.IsNaN, not
        /// with ==.
        /// </summary>
        WeatherSample GetTemperature(string latitude, string longitude, double defaultValue = double.NaN);
        int GetLatestTemperature();
        int TimeToWeatherTimestamp(DateTime dtUtc);
        int DatabaseTimestampToWeatherTimestamp(int dbTimestamp);
        WeatherSample GetSample(int timestamp);
        void UpdateSamples(IEnumerable<WeatherSample> samples);
    }
}
