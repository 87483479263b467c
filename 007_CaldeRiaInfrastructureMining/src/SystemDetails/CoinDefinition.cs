namespace CaldeRia.Infrastructure.Mining.SystemDetails
{
    public class CoinDefinition
    {
        public string ShortName { get; set; }

        public string Name { get; set; }

        public string Algorithm { get; set; }
    }
}
