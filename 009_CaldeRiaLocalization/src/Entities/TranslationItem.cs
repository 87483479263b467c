/*
 * Holds one translation entry: a property key, comments, English text and its translation.
 */
namespace CaldeRia.Localization.Entities
{
    public class TranslationItem
    {
        public TranslationItem()
        {

        }

        /// <summary>
        /// All four strings start as null until assigned.
        /// </summary>
        public string Property { get; set; }
        public string Comments { get; set; }
        public string English { get; set; }
        public string Translation { get; set; }

    }
}
