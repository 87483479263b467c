/*
 * One manual action offered on the main page, identified by ID and named by its description.
 */
namespace CaldeRia.Entities.WebModels
{
    public class ManualActionModel
    {
        public ManualActionModel()
        {
        }

        public int ID { get; set; }
        public string Name { get; set; }
    }
}
