/*
 * Tells the web client whether authentication is enabled.
 */
namespace CaldeRia.Entities.WebModels
{
    public class UserModel
    {
        public UserModel()
        {
        }

        public bool AuthenticationEnabled { get; set; }
    }
}
