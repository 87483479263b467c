/*
 * Unit prefixes numbered by position, so Kilo is 0 and default(MetricPrefix) is Kilo, not None or
 * Default.
 */
namespace CaldeRia.Infrastructure.Contracts.Settings
{
    public enum MetricPrefix
    {
        Kilo,
        Mega,
        Giga,
        Tera,
        Peta,
        Exa,
        None,
        Milli,
        Micro,
        Nano,
        Default,
        /// <summary>
        /// One equals None, value 6.
        /// </summary>
        One = None,
    }
}
