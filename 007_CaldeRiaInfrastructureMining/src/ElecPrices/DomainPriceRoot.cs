/*
 * Wraps a list of DomainPrice records that starts empty, so entries can be added without first
 * assigning a list.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.ElecPrices
{
    public class DomainPriceRoot
    {
        private List<DomainPrice> _priceList = new List<DomainPrice>();

        public DomainPriceRoot()
        {

        }

        public List<DomainPrice> PriceList
        {
            get { return _priceList; }
            set { _priceList = value; }
        }
    }
}
