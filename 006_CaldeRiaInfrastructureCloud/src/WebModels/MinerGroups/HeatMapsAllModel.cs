/*
 * Holds a list of full heat maps and looks up one of them by id.
 */
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class HeatMapsAllModel
    {
        List<HeatMapModel> _heatMaps;

        public List<HeatMapModel> HeatMaps
        {
            get { return _heatMaps; }
            set { _heatMaps = value; }
        }

        /// <summary>
        /// Returns null when the list is null or no map matches; with duplicate ids, the first in
        /// list order wins.
        /// </summary>
        public HeatMapModel GetHeatMap(int id)
        {
            if (HeatMaps == null) return null;

            return HeatMaps.FirstOrDefault(x => x.Id == id);
        }
    }
}
