/*
 * Holds the access flags and options for the current user; each one is a plain bool.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class UserModel
    {
        public UserModel()
        {
        }

        /// <summary>
        /// No constructor sets these, so every flag starts false and grants nothing until it is
        /// set.
        /// </summary>
        public bool AuthenticationEnabled { get; set; }
        public bool IsBuiltInAdmin { get; set; }
        public bool CanChangePassword { get; set; }
        public bool CanManageGroups { get; set; }
        public bool CanSortGroups { get; set; }
        public bool HasImportGroupStructure { get; set; }
        public bool HasFinancialDetails { get; set; }
        public bool HasOperations { get; set; }
        public bool HasPoolConfiguration { get; set; }
        public bool HasPoolUserDefined { get; set; }
        public bool HasBalanceDetails { get; set; }
        public bool HasProxyMiners { get; set; }
        public bool HasTokens { get; set; }
        public bool EnableBeta { get; set; }
        
        public bool IsDebug { get; set; }
    }
}
