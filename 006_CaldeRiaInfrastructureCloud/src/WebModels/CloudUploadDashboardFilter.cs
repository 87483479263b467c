/*
 * Extends the index upload with a dashboard model, and the base constructor creates MetaModel.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class CloudUploadDashboardFilter : CloudUploadIndex
    {
        public CloudUploadDashboardFilter()
        {
        }

        public DashboardModel DashboardModel { get; set; }
    }
}
