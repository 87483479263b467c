using CaldeRia.Infrastructure.Contracts.Settings;

/// <summary>
/// The metric prefix of an online service's per-algorithm rates. The sets the services are
/// given name no prefix for any algorithm, so every algorithm gives Default.
/// </summary>
internal sealed class MetricPrefixSets
{
    public MetricPrefix GetMetricPrefix(string algorithm)
    {
        return MetricPrefix.Default;
    }
}
