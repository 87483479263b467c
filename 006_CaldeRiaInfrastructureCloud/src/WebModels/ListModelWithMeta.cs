/*
 * Adds a MetadataModel to the ListModel wrapper; MetaData starts null.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class ListModelWithMeta<T> : ListModel<T> where T : class
    {
        public ListModelWithMeta()
        {
        }

        public MetadataModel MetaData { get; set; }
    }
}
