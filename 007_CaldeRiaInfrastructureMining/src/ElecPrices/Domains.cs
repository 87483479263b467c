/*
 * Maps short domain names to domain ids through one static list of DomainInfo entries, which is
 * read through the List property and searched by GetDomainId. The list is built once for the type,
 * and List returns that same instance. Entries a caller adds or removes therefore change later
 * lookups for every caller. Lookups are exact, case-sensitive matches on ShortName, and a name
 * that matches nothing gives null.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.ElecPrices
{
    public class Domains
    {
        /// <summary>
        /// The constructor does nothing, and every member is static, so no instance is needed to
        /// look up a domain.
        /// </summary>
        public Domains()
        {

        }

        /// <summary>
        /// Ids are not unique across entries: "10YDE-RWENET---I" alone serves DE-Amprion, DE-CCS,
        /// DE-ELIA, DE-TRANSNET-LU and DE-Tennet, so a domain id cannot be mapped back to a single
        /// short name. DE-TRANSNET and DE-Transnet differ only in case and both resolve to
        /// "10YDE-EON------1".
        /// </summary>
        private static List<DomainInfo> _list = new List<DomainInfo>()
        {
            new DomainInfo("AS","10Y1001A1001A59C", "Armenia"),
            new DomainInfo("AT","10YAT-APG------L", "Armenia"),
            new DomainInfo("AZ","10Y1001A1001B05V", "Armenia"),
            new DomainInfo("BE","10YBE----------2", "Armenia"),
            new DomainInfo("BG","10YCA-BULGARIA-R", "Bulgaria"),
            new DomainInfo("BY", "10Y1001A1001A51S", "Belarus"),
            new DomainInfo("CH", "10YCH-SWISSGRIDZ", "Belarus"),
            new DomainInfo("CZ", "10YCZ-CEPS-----N", "Czech"),
            new DomainInfo("DE-AT-LU-IT-SI", "10Y1001A1001A51S", "Czech"),
            new DomainInfo("DE-LU", "10Y1001A1001A82H", "Czech"),
            new DomainInfo("DE-50HZ", "10YDE-VE-------2", "Czech"),
            new DomainInfo("DE-Amprion", "10YDE-RWENET---I", "Czech"),
            new DomainInfo("DE-CCS", "10YDE-RWENET---I", "Germany TenneT TSO"),
            new DomainInfo("DE-ELIA", "10YDE-RWENET---I", "Germany Tennet TSO"),
            new DomainInfo("DE-TRANSNET", "10YDE-EON------1", "Germany THE FOUR TSOs(Amprion TSO, EnBW TransportNetze, Elia and TenneT), germany auction"),
            new DomainInfo("DE-TRANSNET-LU", "10YDE-RWENET---I", "Luxembourg Four TSO germany and luxembourg auction"),
            new DomainInfo("DE-TRANSNET-MC", "+MC", "Monaco Germany"),
            new DomainInfo("DE-Tennet", "10YDE-RWENET---I", "Germany, TenneT GmbH"),
            new DomainInfo("DE-Transnet", "10YDE-EON------1", "Germany, TransnetBW GmbH"),
            new DomainInfo("DE-Vattenfall", "10YDE-VE-------2", "Germany, Vattenfall Europe Transmission GmbH"),
            new DomainInfo("DK", "10Y1001A1001A65H", "Denmark"),
            new DomainInfo("DK-1", "10YDK-1--------W", "Denmark, west"),
            new DomainInfo("DK-2", "10YDK-2--------M", "DenmarkEast"),
            new DomainInfo("DK-GB-DC-ES", "10YDK-1--------W", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Denmark - Spain, HVDC, DC_Interconnection_Kontek Kontek, Dc_Interconnection_Denmark aurland 2"),
            new DomainInfo("DK-GB-DC-DE", "11YTWENTYTES123", "Denmark Germany"),
            new DomainInfo("DK-GB-DC-LIT", "10YDELUXENGW-1N", "NordBalt Lithuania"),
            new DomainInfo("DK-GB-DC-NL", "XX-DKGB-ESP-L4L", "Denmark, Spain, HVDC, Kontek, Luxembourg"),
            new DomainInfo("DK-GB-DC-SW", "10Y1001A1001A71Q", "TERÄS Denmark Great Britain HVDC ,East link HVDC, Norned HVDC, Denmark - Spain, HVDC, DC_Interconnection_Neptune RTS Sweden"),
            new DomainInfo("DK-GB-DC-N-W", "10Y1001A1001A45W", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Norway West"),
            new DomainInfo("DK-GB-DC-N-NL", "11YTWENTYTES123", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Norway West"),
            new DomainInfo("DK-GB-DC-N", "XX-DKGB-ESP-L4L", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Norway West"),
            new DomainInfo("DK-SE-KEG", "XX-DKEG-ESP-3RD", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Norway West"),
            new DomainInfo("DK-KO-ES", "10YDELU-XENGW-1N", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Norway West"),
            new DomainInfo("DK-KO", "10YDE-EON------1", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Norway West"),
            new DomainInfo("DOM", "10YCA-BULGARIA-R", "Celtic Denmark - Great Britain (HVDC DENMARK - ENGLAND), Norway West"),
            new DomainInfo("DKK", "10YCZ-CEPS-----N", "Czech denmark"),
            new DomainInfo("EE", "10Y1001A1001A39I", "Estonia"),
            new DomainInfo("EE-FL-LV-NO", "XX-EEFLLVNO-ESP-", "Estonia Finland Latvia Norway Estlink HVDC"),
            new DomainInfo("EE-LV", "11YTWENTYTES123", "Estonia Latvia, Baltic Estlink HVDC"),
            new DomainInfo("EE-LV-RU", "+EE LV RU", "Estonia Latvia Estlink HVDC Russia"),
            new DomainInfo("ECR", "10YS-NL-TENNET-B", "Ecuador"),
            new DomainInfo("ES", "10YES-REE------0", "Spain"),
        };

        /// <summary>
        /// Returns the live static list, not a copy.
        /// </summary>
        public static List<DomainInfo> List
        {
            get { return _list; }
        }

        public static string GetDomainId(string shortName)
        {
            // Find walks the list in order and returns the first match, so if a short name were
            // listed twice the earlier entry would win. The == comparison is ordinal and
            // case-sensitive, so "de-lu" finds nothing.
            DomainInfo item = List.Find(delegate (DomainInfo a) { return a.ShortName == shortName; });
            if (item != null)
                return item.DomainId;
            // This line is reached for unknown names and also for null, since no entry has a null
            // ShortName.
            return null;
        }
    }
}
