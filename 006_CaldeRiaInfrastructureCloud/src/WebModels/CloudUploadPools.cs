/*
 * Extends the index upload with a pool software model, and the base constructor creates MetaModel.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadPools : CloudUploadIndex
    {
        public CloudUploadPools()
        {
        }

        public PoolSoftwareModel PoolSoftwareModel { get; set; }
    }
}
