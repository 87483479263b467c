/*
 * Holds one release record: an integer version, the required version as text, and a URL, each
 * exposed through plain get/set properties without validation.
 */
using System;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public class SoftwareDefinitionRelease
    {
        private int version;

        private string requiresVersion;

        private string url;

        /// <summary>
        /// Leaves version at 0 and both strings null until the properties are set.
        /// </summary>
        public SoftwareDefinitionRelease()
        {
        }

        public int Version { get => version; set => version = value; }
        public string RequiresVersion { get => requiresVersion; set => requiresVersion = value; }
        public string Url { get => url; set => url = value; }
    }
}
