using System;
using System.Globalization;
using CaldeRia.Localization;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [Serializable]
    public class DiscoveryDetail
    {
        public DiscoveryDetail() { }

        /// <summary>
        /// A null source yields an empty detail, so callers always get an instance back.
        /// </summary>
        public static DiscoveryDetail Clone(DiscoveryDetail detail)
        {
            DiscoveryDetail clone = new DiscoveryDetail();

            if (detail != null)
            {
                clone.LastScan = detail.LastScan;
                clone.Details = detail.Details;
                clone.Count = detail.Count;
            }
            return clone;
        }

        public DateTime LastScan { get; set; }

        public int Count { get; set; }

        public string Details { get; set; }

        public override string ToString()
        {
            // A MinValue LastScan means no scan has been recorded.
            if (LastScan == DateTime.MinValue)
            {
                return "Unknown";
            }

            string timestr;
            // The date test reads LastScan as stored, but the text shows its local time.
            if (LastScan.Date == DateTime.Today)
                timestr = LastScan.ToLocalTime().ToLongTimeString();
            else
                timestr = LastScan.ToLocalTime().ToString(CultureInfo.CurrentCulture);


            // With exactly one miner, its details are shown instead of a count.
            if ((Count == 1)&& !String.IsNullOrEmpty(Details))
            {
                return $"{Details} | {timestr}";
            }


            return $"{Loc.GetStringParam("MinerCount", Count)} | {timestr}";
        }
    }
}
