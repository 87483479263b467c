/*
 * Lists heat maps as id-and-name pairs; the constructor starts the list empty so callers can add
 * without a null check, though the setter can still store null.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class HeatMapsModel
    {
        List<IdIntNameModel> _heatMapList;

        public HeatMapsModel()
        {
            HeatMapList = new List<IdIntNameModel>();
        }
        public List<IdIntNameModel> HeatMapList
        {
            get { return _heatMapList; }
            set { _heatMapList = value; }
        }
    }
}
