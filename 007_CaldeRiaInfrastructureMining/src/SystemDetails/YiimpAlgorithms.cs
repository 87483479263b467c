using System.Collections.Generic;
using CaldeRia.Infrastructure.Mining.SystemOverview;

namespace CaldeRia.Infrastructure.Mining.SystemDetails
{
    /// <summary>
    /// Maps the algorithm names of Yiimp pool feeds to the program's algorithm names.
    /// </summary>
    public class YiimpAlgorithms : SystemVersionBase
    {
        public Dictionary<string, string> Mapping { get; set; }

        public Dictionary<string, string> GetMappings()
        {
            return this.Mapping == null ? new Dictionary<string, string>() : new Dictionary<string, string>(this.Mapping);
        }
    }
}
