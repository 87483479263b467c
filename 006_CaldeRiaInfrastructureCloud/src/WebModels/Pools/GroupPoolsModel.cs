/*
 * Wraps a list of GroupPoolModel entries. The constructor creates the list empty, so a new
 * instance can be filled without a null check.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Pools
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class GroupPoolsModel
    {
        #region Constructors

        public GroupPoolsModel()
        {
            this.List = new List<GroupPoolModel>();
        }

        #endregion Constructors

        #region Properties

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public List<GroupPoolModel> List { get; set; }

        #endregion Properties
    }
}
