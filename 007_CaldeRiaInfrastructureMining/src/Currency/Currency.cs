/*
 * Describes a display currency: its name, its symbol, whether the symbol is written before the
 * amount, and whether amounts use decimals, which the convenience constructor sets to true by
 * default.
 */
namespace CaldeRia.Infrastructure.Mining.Currency
{
    public class Currency
    {
        public Currency()
        {
        }

        public Currency(string name, string symbol, bool isPrefix, bool useDecimals = true)
        {
            Name = name;
            Symbol = symbol;
            IsPrefix = isPrefix;
            UseDecimals = useDecimals;
        }

        public string Name { get; set; }

        public string Symbol { get; set; }

        public bool IsPrefix { get; set; }

        public bool UseDecimals { get; set; }
    }
}
