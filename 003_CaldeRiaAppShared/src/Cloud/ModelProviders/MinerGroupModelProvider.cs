using System.Collections.Generic;
using CaldeRia.Infrastructure.Cloud.WebModels;
using MinerGroup = CaldeRia.Infrastructure.Contracts.MinerGroup.MinerGroup;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// A miner group as the web sends it to be added or changed: name, notes, parent and members.
    /// </summary>
    public class MinerGroupModelProvider : MinerGroupDataModel, IReconstructor<MinerGroup>
    {
        public void ReconstructTo(ref MinerGroup obj)
        {
            obj.Name = Name;
            obj.Notes = Notes;
            obj.ParentGroupId = ParentGroupId;
            obj.IsVirtual = IsVirtual;
            obj.IncludedMiners = new List<int>(IncludedMiners ?? new List<int>());
        }
    }
}
