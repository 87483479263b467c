/*
 * Picks GPUs for a managed miner and turns them into the ID string a mining program expects.
 * GetGpuLists reads the current GPU inventory from the engine context and matches it against the
 * miner's GpuSelectionList or against an explicit id list. GetIdsListFromMiner then maps each
 * selected GPU to an OpenCL index, a position in a vendor-filtered list, or its vendor device id,
 * depending on GpuSelect. BuildGpuIdString chains these steps, and FormatGpuIds joins the ids with
 * the requested separator, returning null when none remain.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Engines.Common;
using CaldeRia.Infrastructure.Engines.Common.Prepare;
using CaldeRia.ResourceAccess;
using CaldeRia.Service.Core.Components;
using GARVARO.Infrastructure;

internal sealed class GpuSelectionManager
{
	public GpuSelectionManager(ManagedMiner miner)
	{
		this.miner = miner;
	}

	/// <summary>
	/// Yields null when the engine context reports no system status.
	/// </summary>
	protected List<GpuStatus> GetGpuStatuses()
	{
		var deviceList = ObjectContainer
			.Get<IEngineContext>()
			.GetSystemStatus(this.miner)?
			.GpuStatusList;
		return deviceList;
	}

	/// <summary>
	/// Without a specific selection or forceSelection, the inventory is not read at all.
	/// forceSelection with an empty selection list selects every GPU.
	/// </summary>
	public GpuLists GetGpuLists(bool forceSelection)
	{
		GpuLists result = new GpuLists();
		if (this.miner.HasSpecificGpuSelection() || forceSelection)
		{
			result.AllGpus = this.GetGpuStatuses();
			if (result.AllGpus != null)
			{
				foreach (GpuStatus gpuStatus in result.AllGpus)
				{
					Logger.LogMessage(string.Concat(new object[]
					{
						"Device for selection: ",
						gpuStatus.GpuVendor.ToString(),
						" GlobalID ",
						gpuStatus.GlobalDeviceId,
						" DeviceID ",
						gpuStatus.VendorDeviceId,
						" Bus ",
						gpuStatus.PciBusId,
						" : ",
						gpuStatus.Name
					}));
				}
				if (forceSelection && this.miner.GpuSelectionList.Count == 0)
				{
					result.SelectedGpus.AddRange(result.AllGpus);
				}
				else
				{
					result.SelectedGpus = this.EnumerateGpuByGlobalId(result.AllGpus, this.miner.GpuSelectionList);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The result follows the order of selectedDeviceIdList. Ids missing from the inventory are
	/// dropped, and a duplicate id adds the same GPU twice.
	/// </summary>
	private List<GpuStatus> EnumerateGpuByGlobalId(List<GpuStatus> allGpus, List<int> selectedDeviceIdList)
	{
		List<GpuStatus> list = new List<GpuStatus>();
		if (allGpus != null)
		{
			List<int> list2 = new List<int>();
			foreach (int id in selectedDeviceIdList)
			{
				GpuStatus gpuStatus = allGpus.Find((GpuStatus x) => x.GlobalDeviceId == id);
				if (gpuStatus != null)
				{
					list2.Add(gpuStatus.GlobalDeviceId);
					list.Add(gpuStatus);
				}
			}
			Logger.LogMessage("ManagedMiner.EnumerateGpus.IDS=[" + string.Join(", ", list2) + "]");
		}
		return list;
	}

	/// <summary>
	/// Forces an inventory read, then replaces the selection with the given ids, ignoring the
	/// miner's own selection.
	/// </summary>
	public GpuLists GetGpuListsForIds(List<int> selectedIdList)
	{
		GpuLists gpuListsFromMiner = this.GetGpuLists(true);
		gpuListsFromMiner.SelectedGpus = this.EnumerateGpuByGlobalId(gpuListsFromMiner.AllGpus, selectedIdList);
		return gpuListsFromMiner;
	}

	/// <summary>
	/// A non-null customSelector wins even when it is empty; that gives an empty selection and so a
	/// null string.
	/// </summary>
	public string BuildGpuIdString(GpuSelect requirements, List<int> customSelector)
	{
		GpuLists gl;
		if (customSelector != null)
		{
			gl = this.GetGpuListsForIds(customSelector);
		}
		else
		{
			gl = this.GetGpuLists(requirements.IncludeAllIfNoneSelected);
		}
		return this.FormatGpuIds(requirements, gl);
	}

	/// <summary>
	/// Null, not an empty string, signals that no ids were found.
	/// </summary>
	public string FormatGpuIds(GpuSelect requirements, GpuLists gl)
	{
		List<int> idsListFromMiner = this.GetIdsListFromMiner(requirements, gl);
		if (idsListFromMiner.Count > 0)
		{
			return string.Join(requirements.IdSeparator, idsListFromMiner);
		}
		return null;
	}

	private List<int> GetIdsListFromMiner(GpuSelect requirements, GpuLists gl)
	{
		List<int> list = new List<int>();
		Logger.LogMessage("GetIdsListFromMiner.IdType: " + (requirements.IdType == GpuIdType.VendorId ? "PCI Bus" : (requirements.IdType == GpuIdType.PciBusId ? "OpenCL Index" : "Vendor ID")));
		if (gl.SelectedGpus.Count > 0)
		{
			// OpenCL indexes are looked up by PCI bus id, and a negative result, meaning no match,
			// is dropped.
			if (requirements.IdType == GpuIdType.OpenCl)
			{
				foreach (GpuStatus gpuStatus in gl.SelectedGpus)
				{
					int openClIndexByPciBusId = ((IOpenClProvider)Singleton<CoreContext>.Instance.SystemManager).GetOpenClIndexByPciBusId(gpuStatus.PciBusId);
					Logger.LogMessage(string.Concat(new object[]
					{
						"GPU for selection: ",
						gpuStatus.GpuVendor.ToString(),
						" GlobalID ",
						gpuStatus.GlobalDeviceId,
						" DeviceID ",
						gpuStatus.VendorDeviceId,
						" Bus ",
						gpuStatus.PciBusId,
						" => OpenCL Index ",
						openClIndexByPciBusId,
						" : ",
						gpuStatus.Name
					}));
					if (openClIndexByPciBusId >= 0)
					{
						list.Add(openClIndexByPciBusId);
					}
				}
			}
			else
			{
				// For PciBusId the id is the GPU's position in the bus-sorted list of the
				// requested vendors, and the sort reorders gl.AllGpus in place. Example: both
				// vendors on buses 3, 1 and 2 sort to 1, 2, 3, so selecting the GPU on bus 3
				// yields 2.
				if (requirements.IdType == GpuIdType.PciBusId)
				{
					gl.AllGpus.Sort((GpuStatus a, GpuStatus b) => a.PciBusId.CompareTo( b.PciBusId));
				}
				List<GpuStatus> all;
				List<GpuStatus> selected;
				// Both flags mean no filter. Otherwise a value of exactly Nvidia keeps only Nvidia
				// GPUs, and any other value keeps the non-Nvidia ones.
				if ((requirements.VendorFlags & GpuVendor.Nvidia) == GpuVendor.Nvidia && (requirements.VendorFlags & GpuVendor.Amd) == GpuVendor.Amd)
				{
					all = gl.AllGpus;
					selected = gl.SelectedGpus;
				}
				else
				{
					all = ((requirements.VendorFlags == GpuVendor.Nvidia) ? gl.AllGpus.FindAll((GpuStatus x) => x.IsNvidia()) : gl.AllGpus.FindAll((GpuStatus x) => !x.IsNvidia()));
					selected = ((requirements.VendorFlags == GpuVendor.Nvidia) ? gl.SelectedGpus.FindAll((GpuStatus x) => x.IsNvidia()) : gl.SelectedGpus.FindAll((GpuStatus x) => !x.IsNvidia()));
				}

				Logger.LogMessage("GetIdsListFromMiner.Flags: " + requirements.VendorFlags.ToString() + " Type: " + requirements.IdType.ToString() + " Selection: " + string.Join(", ", this.miner.GpuSelectionList));
				foreach (GpuStatus gpuStatus2 in selected)
				{
					if (requirements.IdType == GpuIdType.PciBusId)
					{
						int num = all.FindIndex((GpuStatus x) => x.GlobalDeviceId == gpuStatus2.GlobalDeviceId);

						if (num >= 0)
						{
							list.Add(num);
						}
					}
					else
					{
						// Any id type other than OpenCl and PciBusId uses the vendor device id.
						list.Add(gpuStatus2.VendorDeviceId);
					}
				}
			}
			// Sorting makes the output ascending whatever the selection order.
			list.Sort();
			Logger.LogMessage("GetIdsListFromMiner.ResultIDs=[" + string.Join(", ", list) + "]");
		}

		return list;
	}

	private ManagedMiner miner;
}
