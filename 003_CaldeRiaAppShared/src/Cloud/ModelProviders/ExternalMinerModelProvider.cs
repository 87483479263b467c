using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.Infrastructure.Cloud.WebModels.MinerConfig;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// An external miner as the web sends it to be added or changed. A flag or id left null keeps
    /// the miner's own; turning a disabled miner on is up to the licence, as from the program.
    /// </summary>
    public class ExternalMinerModelProvider : ExternalMinerModel, IReconstructor<ExternalMiner>
    {
        public void ReconstructTo(ref ExternalMiner obj)
        {
            obj.Description = Description;
            obj.Hostname = Hostname;
            obj.EngineType = SoftwareType;
            obj.Algorithm = Algorithm;
            obj.DualAlgorithm = DualAlgorithm;
            if (Enum.TryParse(AsicHardware, true, out AsicHardwareType asicHardware))
                obj.AsicHardware = asicHardware;
            obj.TagList = new List<int>(TagList ?? new List<int>());
            obj.UseWorkerSuffix = UseAddToWorkerName;
            obj.WorkerSuffix = AddToWorkerName;
            obj.EnableProfitSwitching = EnableProfitSwitching;
            obj.ProfitProfileId = ProfitProfileId;
            obj.UserNotes = UserNotes;
            obj.MacAddress = MacAddress;
            obj.CloudConnected = CloudConnected;
            if (CommandsViaWeb.HasValue)
                obj.CommandsViaWeb = CommandsViaWeb.Value;
            if (RemoteProxyHostId.HasValue)
                obj.RemoteProxyHostId = RemoteProxyHostId.Value;
            if (GroupId.HasValue)
                obj.GroupID = GroupId.Value;
            if (Enabled.HasValue)
                obj.Enabled = Enabled.Value && (obj.Enabled || ObjectContainer.Get<ILicenseManager>().CanReEnableMiner(obj));
        }
    }
}
