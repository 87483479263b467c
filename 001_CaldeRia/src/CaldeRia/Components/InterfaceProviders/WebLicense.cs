/*
 * Plain holder for one license identifier, which stays null until something assigns it.
 */
namespace CaldeRia.Components.InterfaceProviders
{
    public class WebLicense
    {
        public WebLicense()
        {
        }

        public string LicenseId { get; set; }
    }
}
