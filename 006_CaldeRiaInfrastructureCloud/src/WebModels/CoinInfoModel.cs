/*
 * Holds one coin's display and financial figures for the web layer, pairing formatted strings with
 * numeric values for revenue, profit and power usage. HideFinancial blanks every revenue and
 * profit field. Strings get the shared not-available text from WM_Helper_Data and numbers become
 * zero. Names, algorithm, coin class and power usage stay as they were.
 */
using CaldeRia.Infrastructure.Cloud.Impl;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CoinInfoModel
    {
        public CoinInfoModel()
        {
            CombinedDisplay = string.Empty;
        }

        /// <summary>
        /// CombinedDisplay is skipped by both Json.NET and data-contract serialization, so it lives
        /// only in memory. The constructor starts it as an empty string rather than null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string CombinedDisplay { get; set; }
        public string DisplayName { get; set; }
        public string ShortName { get; set; }
        public string RevenuePerDay { get; set; }
        public double RevenuePerDayValue { get; set; }
        public double RevenuePerDayValueBtc { get; set; }
        public string RevenuePerMonth { get; set; }
        public double ProfitPerDayValue { get; set; }
        public double ProfitPerDayValueBtc { get; set; }
        public string ProfitPerDay { get; set; }
        public string ProfitPerMonth { get; set; }
        public double PowerUsageValue { get; set; }
        public bool IsActualPowerUsage { get; set; }

        public string Algorithm { get; set; }
        public string CoinClass { get; set; }

        public void HideFinancial()
        {
            this.RevenuePerDay = WM_Helper_Data.NotAvailableString;
            this.RevenuePerDayValue = 0;
            this.RevenuePerDayValueBtc = 0;
            this.RevenuePerMonth = WM_Helper_Data.NotAvailableString;
            this.ProfitPerDay = WM_Helper_Data.NotAvailableString;
            this.ProfitPerDayValue = 0;
            this.ProfitPerDayValueBtc = 0;
            this.ProfitPerMonth = WM_Helper_Data.NotAvailableString;
        }
    }
}
