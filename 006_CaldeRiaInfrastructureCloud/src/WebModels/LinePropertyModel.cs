using System;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class LinePropertyModel
    {
        public LinePropertyModel()
        {
        }

        /// <summary>
        /// Values defaults to null, so a line property may carry only a Type.
        /// </summary>
        public LinePropertyModel(string type, string[] values = null)
        {
            this.Type = type;
            this.Values = values;
        }

        public string Type { get; set; }
        public string[] Values { get; set; }
    }
}
