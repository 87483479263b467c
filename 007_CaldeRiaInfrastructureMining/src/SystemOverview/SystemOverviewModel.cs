/*
 * Aggregates the sections of a downloaded system overview: software release definitions, BTC
 * exchange rate, currency rates, ASIC firmware, coin calculation tuning and ASIC agent data. No
 * field is initialized, so any section not supplied stays null and readers must check each one.
 * This container has no Version of its own. It does not derive from SystemVersionBase, so it
 * cannot be the type loaded by ServiceDataLoader, although sections such as CoinCalc can be.
 */
namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public class SystemOverviewModel
    {
        private SoftwareDefinitionOverview softwareDefinition;
        private BtcExchangeOverview btcExchangeOverview;
        private CurrencyRateOverview currencyRate;
        private AsicFirmwareOverview asicFirmware;
        private CoinCalcOverview coinCalc;
        private AsicAgentOverview asicAgent;

        public SystemOverviewModel()
        {
        }

        public SoftwareDefinitionOverview SoftwareDefinition { get { return this.softwareDefinition; } set { this.softwareDefinition = value; } }

        public BtcExchangeOverview BtcExchangeRate { get { return this.btcExchangeOverview; } set { this.btcExchangeOverview = value; } }

        public CurrencyRateOverview CurrencyRate { get { return this.currencyRate; } set { this.currencyRate = value; } }

        public AsicFirmwareOverview AsicFirmware { get { return this.asicFirmware; } set { this.asicFirmware = value; } }

        public CoinCalcOverview CoinCalc { get { return this.coinCalc; } set { this.coinCalc = value; } }

        public AsicAgentOverview AsicAgent { get { return this.asicAgent; } set { this.asicAgent = value; } }
    }

}
