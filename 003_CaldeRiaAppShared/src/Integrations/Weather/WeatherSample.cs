namespace CaldeRia.App.Shared.Integrations.Weather
{
    /// <summary>
    /// The outside temperature at one point in time (Unix seconds).
    /// </summary>
    public class WeatherSample
    {
        public int Timestamp { get; set; }

        public double Temperature { get; set; }
    }
}
