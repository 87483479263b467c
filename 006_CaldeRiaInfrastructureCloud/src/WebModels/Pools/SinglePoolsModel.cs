/*
 * Wraps a list of SinglePoolModel entries with a CanAction flag. The constructor creates the list
 * empty, while CanAction keeps its default of false until it is set.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Cloud.CommandModels;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Pools
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SinglePoolsModel
    {
        #region Constructors

        public SinglePoolsModel()
        {
            this.List = new List<SinglePoolModel>();
        }

        #endregion Constructors

        #region Properties

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public bool CanAction { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public List<SinglePoolModel> List { get; set; }

        #endregion Properties
    }
}
