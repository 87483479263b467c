/*
 * Root object of ASICs.json. Hardware starts empty, so a listing without that key can still be
 * enumerated.
 */
using System.Collections.Generic;

//Ignore localization of Json classes
namespace CaldeRia.Infrastructure.Components.Asic
{
    public class AsicHardwareListing
    {
        public AsicHardwareListing()
        {
            Hardware = new List<AsicVendor>();
        }
        public List<AsicVendor> Hardware { get; set; }
    }
}
