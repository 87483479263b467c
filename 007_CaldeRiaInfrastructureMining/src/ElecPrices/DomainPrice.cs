/*
 * Holds one price record: a UTC time kept as a string, a domain id and a list of prices. The list
 * starts empty instead of null, though its setter accepts any value, null included.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.ElecPrices
{
    public class DomainPrice
    {
        private string _timeUtc;
        private string _domainId;
        private List<double> _priceList = new List<double>();

        public DomainPrice()
        {

        }

        public string TimeUtc
        {
            get { return _timeUtc; }
            set { _timeUtc = value; }
        }

        public string DomainId
        {
            get { return _domainId; }
            set { _domainId = value; }
        }

        public List<double> PriceList
        {
            get { return _priceList; }
            set { _priceList = value; }
        }
    }
}
