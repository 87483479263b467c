/*
 * Extends the index upload with a heat maps model, and the base CloudUploadIndex constructor
 * creates MetaModel.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadHeatmapsFilter : CloudUploadIndex
    {
        public CloudUploadHeatmapsFilter()
        {
        }

        public MinerGroups.HeatMapsAllModel HeatMapsModel { get; set; }
    }
}
