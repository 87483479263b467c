/*
 * Wraps a list of managed templates that the constructor creates empty, so it starts non-null.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class ManagedTemplatesModel
    {
        public ManagedTemplatesModel()
        {
            ManagedTemplateList = new List<ManagedTemplateModel>();
        }

        public List<ManagedTemplateModel> ManagedTemplateList { get; set; }
    }
}
