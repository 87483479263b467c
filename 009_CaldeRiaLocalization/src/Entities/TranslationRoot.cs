/*
 * Wraps a list of translation entries as a single root object.
 */
using System.Collections.Generic;

namespace CaldeRia.Localization.Entities
{
    public class TranslationRoot
    {
        public TranslationRoot()
        {
            // Starts empty, so callers can add items without a null check.
            Items = new List<TranslationItem>();
        }

        public List<TranslationItem> Items { get; set; }
    }
}
