/*
 * Holds one electricity price domain as a short name, a domain id and a country label. The
 * constructor sets all three through the properties, which stay writable afterwards.
 * Domains.GetDomainId matches on ShortName and returns DomainId.
 */
namespace CaldeRia.Infrastructure.Mining.ElecPrices
{
    public class DomainInfo
    {
        private string shortName;
        private string domainId;
        private string country;

        public DomainInfo(string shortName, string domainId, string country)
        {
            this.ShortName = shortName;
            this.DomainId = domainId;
            this.Country = country;
        }

        public string ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }

        public string DomainId
        {
            get { return domainId; }
            set { domainId = value; }
        }

        public string Country
        {
            get { return country; }
            set { country = value; }
        }
    }
}
