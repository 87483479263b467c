namespace CaldeRia.Infrastructure.Cloud.AccountModels {
    
    /// <summary>
    /// Public Account Info for each user
    /// </summary>
    public class UserAccountModel {

        public string Email { get; set; }

        /// <summary>
        /// Links the user to a UserGroupModel through its Id.
        /// </summary>
        public int UserGroupId { get; set; }
    }
}
