/*
 * Wraps one List of reference-type items, which stays null until set.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class ListModel<T> where T : class
    {
        public ListModel()
        {
        }

        public List<T> List { get; set; }
    }
}
