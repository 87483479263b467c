/*
 * Pairs a type string with any number of string values.
 */
using System;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class LinePropertyModel
    {
        public LinePropertyModel()
        {
        }

        /// <summary>
        /// Because of params, ("x", "a", "b") gives two Values, and no extra arguments gives an
        /// empty array.
        /// </summary>
        public LinePropertyModel(string type, params string[] values)
        {
            this.Type = type;
            this.Values = values;
        }

        public string Type { get; set; }
        public string[] Values { get; set; }
    }
}
