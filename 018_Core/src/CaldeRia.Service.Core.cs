/*
 * Installs and locates a mining engine's files on disk, and maps hardware sensor readings onto a
 * miner's per-device status. MinerEngineSetup resolves the engine and its effective definition in
 * the constructor. The install directory and executable path then come either from a per-instance
 * folder under the root data folder (auto-download) or from a configured engine path.
 * EnsureEngineInstalled downloads the archive, extracts or copies it, and writes an instance XML
 * record, under a lock shared by all instances. DeviceStatusMapper matches GPU readings to device
 * entries by PCI bus id or by an ordering strategy, and spreads CPU temperatures and package power
 * over CPU devices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Software;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Engines.Common.Prepare;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Core.Miner.Setup;
using CaldeRia.ResourceAccess;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

internal sealed class MinerEngineSetup : IEngineSetup
{
	/// <summary>
	/// Static, so one setup runs at a time across every MinerEngineSetup in the process, and two
	/// instances never download or extract the same archive at once.
	/// </summary>
	private static object setupLock = new object();

	EngineInfo effectiveEngineInfo;

	/// <summary>
	///     Engine Definition.
	/// </summary>
	public EngineInfo EffectiveEngineInfo => effectiveEngineInfo;

	private void SetEffectiveEngineInfo(EngineInfo engineInfo) => effectiveEngineInfo = engineInfo;

	EngineBase engine;

	/// <summary>
	///     Engine Instance.
	/// </summary>
	public EngineBase Engine => engine;

	private void SetEngine(EngineBase engineBase) => engine = engineBase;

	ManagedCompatibilityMode compatibilityMode;

	/// <summary>
	///     Compatibility Mode.
	/// </summary>
	public ManagedCompatibilityMode CompatibilityMode => compatibilityMode;

	private void SetCompatibilityMode(ManagedCompatibilityMode mode) => compatibilityMode = mode;

	/// <summary>
	///     Constructor.
	/// </summary>
	public MinerEngineSetup(MinerEngineSettings settings)
	{
		// Engine is null for an unsupported type; EffectiveEngineInfo then stays null and the mode
		// stays Native, and the public methods return null or false early.
		SetEngine(ObjectContainer.Get<IServiceSoftwareDefinitionManager>().CreateEngineForFull(settings.Type, false));
		Logger.LogMessage("Engine" + settings.Type);
		SetCompatibilityMode(ManagedCompatibilityMode.Native);
		if (Engine != null)
		{
			Engine.EngineSettings = settings;
			// The out mode replaces the Native default set just above.
			SetEffectiveEngineInfo(ObjectContainer.Get<IServiceSoftwareDefinitionManager>().GetEffectiveEngineInfo(settings.Type, out ManagedCompatibilityMode mode, false, default(bool?)));
			SetCompatibilityMode(mode);
		}
		else
			Logger.LogWarning("Engine not supported");
	}

	private string GetRootDataFolder()
	{
		return CoreContext.GetRootDataFolder();
	}

	private string GetZipFilePath() => Path.Combine(GetRootDataFolder(), EffectiveEngineInfo.GetEffectiveZipFilename());

	private bool IsZipDownloaded()
	{
		// A zip counts as present only when larger than 204800 bytes, so a truncated or tiny file
		// triggers a new download.
		return File.Exists(GetZipFilePath()) && IOHelper.GetFileSize(GetZipFilePath()) > 204800L;
	}

	private bool DownloadZip()
	{
		// The secondary URL is tried only when the primary fails and a secondary URL is set.
		bool result = DownloadFile(EffectiveEngineInfo.DownloadUrl, GetZipFilePath());
		if (!result && !string.IsNullOrEmpty(EffectiveEngineInfo.DownloadSecondaryUrl))
			result = DownloadFile(EffectiveEngineInfo.DownloadSecondaryUrl, GetZipFilePath());
		return result;
	}

	private bool DownloadFile(string url, string targetPath)
	{
		// Returns true only when the file was obtained and is larger than 204800 bytes; a smaller
		// file counts as failure but stays on disk, and any exception is logged and gives false.
		bool success = false;
		if (string.IsNullOrEmpty(url))
			return false;
		try
		{
			if (!Directory.Exists(GetRootDataFolder()))
				Directory.CreateDirectory(GetRootDataFolder());
			Logger.LogMessage("downloader" + url + "npage" + targetPath);
			bool copied = false;
			if (url.StartsWith("Missing"))
			{
				try
				{
					File.Copy(url, targetPath, overwrite: true);
					copied = true;
				}
				catch (Exception copyException)
				{
					Logger.LogException(copyException, silentMessage: false, "Error copying redist. file");
				}
			}
			else if (WebHelper.SafeDownloadFile(url, targetPath, true))
			{
				copied = true;
			}
			else
			{
				Logger.LogWarning("DownloadFailed");
			}
			if (copied)
			{
				Logger.LogMessage("nsaved" + targetPath);
				long fileSize = IOHelper.GetFileSize(targetPath);
				if (fileSize > 204800L)
					success = true;
				Logger.LogMessage("nnum" + fileSize);
			}
		}
		catch (Exception exception)
		{
			Logger.LogException(exception, silentMessage: true, "ErrorDownloading" + url);
		}
		return success;
	}

	public string GetInstallDirectory(int instance)
	{
		// Returns null without an engine or executable name; in auto-download mode it otherwise
		// never returns null, and in manual mode it returns the folder of the resolved engine
		// path.
		if (Engine == null || string.IsNullOrEmpty(EffectiveEngineInfo?.Executable))
			return null;
		string directory = null;
		if (Engine.EngineSettings.AutoDownload)
		{
			string extractPath;
			string instancePath;
			string instancePathFormat = EffectiveEngineInfo.GetInstancePath();
			// The instance path is optional; its format takes the instance number, giving each
			// instance its own folder.
			instancePath = ((instancePathFormat != null) ? Path.Combine(GetRootDataFolder(), string.Format(instancePathFormat, instance)) : null);
			extractPath = Path.Combine(GetRootDataFolder(), string.Format(EffectiveEngineInfo.GetExtractPath(), instance));
			if (instancePath != null && File.Exists(Path.Combine(instancePath, EffectiveEngineInfo.Executable)))
			{
				directory = instancePath;
			}
			else if (File.Exists(Path.Combine(extractPath, EffectiveEngineInfo.Executable)))
			{
				directory = extractPath;
			}
			else
			{
				try
				{
					if (Directory.Exists(extractPath))
					{
						// Searches every level below the extract path; the first folder in
						// enumeration order that holds the executable wins, and enumeration errors
						// are ignored.
						string[] subdirectories = Directory.EnumerateDirectories(extractPath, "*", SearchOption.AllDirectories).ToArray();
						foreach (string subdirectory in subdirectories)
						{
							if (File.Exists(Path.Combine(subdirectory, EffectiveEngineInfo.Executable)))
							{
								directory = subdirectory;
								break;
							}
						}
					}
				}
				catch
				{
				}
			}
			if (directory == null)
			{
				Logger.LogMessage("EmptyExecPath" + EffectiveEngineInfo.Executable + "Engpath" + extractPath);
				// Falls back to the extract path even though the executable is not there, so
				// callers still get a directory to extract or write into.
				directory = extractPath;
			}
		}
		else
		{
			string enginePath = ResolveEnginePath(Engine.EngineSettings.EnginePath);
			// An empty engine path yields an empty string rather than null.
			directory = (string.IsNullOrEmpty(enginePath) ? string.Empty : Path.GetDirectoryName(enginePath));
		}
		return directory;
	}

	public string GetExecutablePath(int instance)
	{
		if (Engine == null)
			return null;
		if (Engine.EngineSettings.AutoDownload)
		{
			// A custom executable name, when enabled, is joined to the same install directory; the
			// file may not exist yet, which EnsureEngineInstalled checks.
			string executable = (Engine.EngineSettings.UseCustomExecutable ? Engine.EngineSettings.CustomExecutable : EffectiveEngineInfo.Executable);
			string directory = GetInstallDirectory(instance);
			if (string.IsNullOrEmpty(executable) || string.IsNullOrEmpty(directory))
				return null;
			return Path.Combine(directory, executable);
		}
		return ResolveEnginePath(Engine.EngineSettings.EnginePath);
	}

	private string GetExtractDirectory(int instance) => Path.Combine(GetRootDataFolder(), string.Format(EffectiveEngineInfo.GetExtractPath(), instance));

	/// <summary>
	/// With no install directory the combine yields just the file name, which is relative to the
	/// current directory.
	/// </summary>
	private string GetInstanceFilePath(int instance) => Path.Combine(GetInstallDirectory(instance) ?? string.Empty, "awesome_instance.xml");

	private string ResolveEnginePath(string enginePath)
	{
		// A colon (drive letter), a leading backslash or a leading "//" marks the path as absolute
		// and it is returned as is; anything else is taken relative to the upload path, so
		// "miner\\x.exe" resolves under that folder.
		if (string.IsNullOrEmpty(enginePath) || enginePath.Contains(":") || enginePath.StartsWith("\\") || enginePath.StartsWith("//"))
			return enginePath;
		return Path.Combine(MiningSoftwareManager.GetUploadPath(), enginePath);
	}

	/// <summary>
	///     Prepares the engine for mining. Download and extract setup zip file if required.
	/// </summary>
	public bool EnsureEngineInstalled(int instance, bool rethrowOnBlocked)
	{
		if (Engine == null)
			return false;
		lock (setupLock)
		{
			// In manual mode nothing is downloaded; success only means the configured file exists.
			if (!Engine.EngineSettings.AutoDownload)
			{
				string enginePath = ResolveEnginePath(Engine.EngineSettings.EnginePath);
				return !string.IsNullOrEmpty(enginePath) && File.Exists(enginePath);
			}
			if (Engine?.EngineSettings != null)
				SetEffectiveEngineInfo(Singleton<CoreContext>.Instance.GetSoftwareDefinitionManager().GetEffectiveEngineInfo(Engine.EngineSettings.Type, out _, false, default(bool?)));
			// Reuses the previous instance record when the file can be read, otherwise starts a
			// new one.
			AwesomeInstance awesomeInstance = XmlHelper.DeserializeFromFile<AwesomeInstance>(GetInstanceFilePath(instance)) ?? new AwesomeInstance();
			bool result = false;
			if (!IsZipDownloaded())
			{
				// The download result is not checked here; the flow goes on to the executable
				// check either way.
				result = DownloadZip();
				awesomeInstance.DownloadedUtc = DateTime.UtcNow;
				awesomeInstance.EngineVersion = awesomeInstance.Type.ToString();
			}
			string text = GetExecutablePath(instance);
			if (string.IsNullOrEmpty(text))
			{
				Logger.LogMessage("ExecNotExistingForSetup");
				return false;
			}
			awesomeInstance.SetupUtc = DateTime.UtcNow;
			awesomeInstance.Type = Engine.EngineSettings.Type;
			// When the executable already exists, the zip is not touched and the method returns
			// true.
			if (!File.Exists(text))
			{
				try
				{
					if (string.IsNullOrEmpty(EffectiveEngineInfo?.GetEffectiveZipFilename()))
					{
						Logger.LogMessage("ZipFilenameNull");
						return false;
					}
					string effectiveZipFilename = GetZipFilePath();
					string text2 = GetExtractDirectory(instance);
					// An .exe or .msi download is the executable itself, so it is copied into
					// place after creating its folder.
					if (effectiveZipFilename.EndsWith(".exe") || effectiveZipFilename.EndsWith(".msi"))
					{
						Logger.LogMessage("mngEngineA" + effectiveZipFilename + "mngEngineB" + File.Exists(effectiveZipFilename));
						if (!Directory.Exists(Path.GetDirectoryName(text)))
							Directory.CreateDirectory(Path.GetDirectoryName(text));
						File.Copy(effectiveZipFilename, text, overwrite: true);
					}
					else
					{
						string text3 = EffectiveEngineInfo?.ZipPassword;
						Logger.LogMessage("mngEngine" + effectiveZipFilename + "mngEngineA" + File.Exists(effectiveZipFilename) + "mngEngineB" +
										 !string.IsNullOrEmpty(text3));
						// A zero result from extraction is treated as failure and the zip is
						// deleted, so the next call downloads it again.
						if (Singleton<CoreContext>.Instance.GetArchiveManager().ExtractArchive(effectiveZipFilename, text2, text3) == 0)
						{
							Logger.LogWarning("SetupFailed" + effectiveZipFilename);
							IOHelper.SafeRemoveFile(effectiveZipFilename);
						}
					}
					XmlHelper.SerializeToFile(awesomeInstance, GetInstanceFilePath(instance));
					// Success is judged only by whether the executable exists after setup, not by
					// the extraction result.
					result = File.Exists(text);
					Logger.LogMessage("AfterSetup" + text + "exists" + result);
					return result;
				}
				catch (EndOfStreamException ex)
				{
					Logger.LogException(ex, silentMessage: true, "Extractionfaileddeleting" + GetZipFilePath());
					// A stream that ends early means a truncated archive; deleting it forces a
					// fresh download next time.
					IOHelper.SafeRemoveFile(GetZipFilePath());
					return false;
				}
				catch (Exception ex2)
				{
					// The flag marks the error codes the log message attributes to the executable
					// being removed; only then, and only with rethrowOnBlocked, is the exception
					// rethrown, otherwise false is returned.
					bool flag = false;
					if (ex2 is Win32Exception)
						flag = (ex2 as Win32Exception).NativeErrorCode == 225;
					else if (ex2.HResult == -2147024671)
						flag = true;
					Logger.LogException(ex2, silentMessage: false, (flag ? "windows defender may have deleted the miner executable" : string.Empty));
					if (rethrowOnBlocked && flag)
						throw;
					return false;
				}
			}
			result = true;
			return result;
		}
	}

	public void DeleteInstallOutputFiles(int instance)
	{
		try
		{
			// Deletes every file matching awesome*.cfg in the install directory; any failure,
			// including a null directory, is logged and not thrown.
			string[] files = Directory.GetFiles(GetInstallDirectory(instance), "awesome*.cfg");
			foreach (string path in files)
				File.Delete(path);
		}
		catch (Exception ex)
		{
			Logger.LogException(ex, silentMessage: false);
		}
	}

	public bool WriteInstallFile(int instance, string fileName, string content)
	{
		try
		{
			// Overwrites the file if it exists; any failure is logged and returns false.
			string text = Path.Combine(GetInstallDirectory(instance), fileName);
			Logger.LogMessage("creating config file" + text);
			File.WriteAllText(text, content);
		}
		catch (Exception exception)
		{
			if (Engine == null || Engine.EngineSettings == null)
			{
				Logger.LogError("ErrorNoEngine");
			}
			else
			{
				Logger.LogError($"Error creating file: {Engine.EngineSettings.EnginePath}/{fileName}. Auto Download: {Engine.EngineSettings.AutoDownload}");
			}
			Logger.LogException(exception, silentMessage: false, "Create config file exception");
			return false;
		}
		return true;
	}
}

/// <summary>
///     Monitor info about the system and devices;
/// </summary>
internal sealed class DeviceStatusMapper
{
	/// <summary>
	/// Cached across calls and guarded by openClLock; it is fetched again only while null or empty.
	/// </summary>
	private List<OpenClDevice> openClDevices;

	private object openClLock = new object();

	/// <summary>
	///     Constructor.
	/// </summary>
	public DeviceStatusMapper()
	{
	}

	/// <summary>
	///     Update device hardware monitoring for the specified miner and its last status update.
	/// </summary>
	public void MapGpuStatusToDevices(ManagedMiner miner, ref StatusUpdate statusUpdate)
	{
		// Fills each device entry from a matching GPU reading; without GPU or device lists nothing
		// changes, and any exception is swallowed, possibly leaving some devices updated and
		// others not.
		if (statusUpdate.SystemStatus?.GpuStatusList == null || statusUpdate.DeviceStatusList == null)
			return;
		try
		{
			// An empty running list means every GPU of each vendor is a candidate.
			List<int> runningGpuList = miner.RunningGpuList ?? new List<int>();
			List<GpuStatus> list = statusUpdate.SystemStatus.GpuStatusList.FindAll(gpu => gpu.IsAmd() && (runningGpuList.Count == 0 || runningGpuList.Contains(gpu.GlobalDeviceId)));
			List<GpuStatus> nvidiaGpuList = statusUpdate.SystemStatus.GpuStatusList.FindAll(gpu => gpu.IsNvidia() && (runningGpuList.Count == 0 || runningGpuList.Contains(gpu.GlobalDeviceId)));
			List<GpuStatus> list2 = null;
			if (list.Count > 0)
			{
				lock (openClLock)
				{
					if (openClDevices == null || openClDevices.Count == 0)
						openClDevices = ((IOpenClProvider)Singleton<CoreContext>.Instance.SystemManager).GetOpenClDeviceList();
				}
				list2 = new List<GpuStatus>();
				// Builds the AMD list in OpenCL device order, matched by PCI bus id; AMD GPUs with
				// no OpenCL match are left out of this list.
				foreach (OpenClDevice openClDevice in openClDevices ?? new List<OpenClDevice>())
				{
					GpuStatus gpuStatus = list.Find(gpu => gpu.PciBusId == openClDevice.PciBusId);
					if (!(gpuStatus == null))
						list2.Add(gpuStatus);
				}
			}
			// Counts the device's position in DeviceStatusList, used as the index for order
			// strategies; for example the third device under OpenClOrder gets the OpenCL-ordered
			// list's third entry, or the plain AMD list's third if the former is too short.
			int num = 0;
			foreach (DeviceStatus deviceStatus in statusUpdate.DeviceStatusList)
			{
				GpuStatus gpuStatus2 = null;
				// A known bus id on the device takes precedence and searches every GPU reading,
				// not only running ones or one vendor.
				if (deviceStatus.PciBusId > 0)
				{
					gpuStatus2 = statusUpdate.SystemStatus.GpuStatusList.Find(gpu => gpu.PciBusId == deviceStatus.PciBusId);
				}
				else if (deviceStatus.DeviceMapStrategy == DeviceMapStrategy.OpenClOrder)
				{
					if (list2 != null && list2.Count > num)
						gpuStatus2 = list2[num];
					else if (list.Count > num)
						gpuStatus2 = list[num];
				}
				else if (deviceStatus.DeviceMapStrategy == DeviceMapStrategy.AmdOrder)
				{
					if (list.Count > num)
						gpuStatus2 = list[num];
				}
				else if (deviceStatus.DeviceMapStrategy == DeviceMapStrategy.AmdPciBusOrder)
				{
					List<GpuStatus> list3 = new List<GpuStatus>(list);
					list3.Sort((first, second) => first.PciBusId.CompareTo(second.PciBusId));
					// PCI order strategies sort by bus id and index by MiningSoftwareDeviceId when
					// it is non-negative and in range, otherwise by the device ID; for example AMD
					// buses 3, 1, 8 sort to 1, 3, 8, and id 1 picks bus 3.
					if (deviceStatus.MiningSoftwareDeviceId >= 0 && list3.Count > deviceStatus.MiningSoftwareDeviceId)
						gpuStatus2 = list3[deviceStatus.MiningSoftwareDeviceId];
					else if (list3.Count > deviceStatus.ID)
						gpuStatus2 = list3[deviceStatus.ID];
				}
				else if (deviceStatus.DeviceMapStrategy == DeviceMapStrategy.NvidiaPciBusOrder)
				{
					List<GpuStatus> list4 = new List<GpuStatus>(nvidiaGpuList);
					list4.Sort((first, second) => first.PciBusId.CompareTo(second.PciBusId));
					if (deviceStatus.MiningSoftwareDeviceId >= 0 && list4.Count > deviceStatus.MiningSoftwareDeviceId)
						gpuStatus2 = list4[deviceStatus.MiningSoftwareDeviceId];
					else if (list4.Count > deviceStatus.ID)
						gpuStatus2 = list4[deviceStatus.ID];
				}
				else if (deviceStatus.DeviceMapStrategy == DeviceMapStrategy.PciBusOrder)
				{
					List<GpuStatus> list5 = new List<GpuStatus>();
					list5.AddRange(list);
					list5.AddRange(nvidiaGpuList);
					list5.Sort((first, second) => first.PciBusId.CompareTo(second.PciBusId));
					if (deviceStatus.MiningSoftwareDeviceId >= 0 && list5.Count > deviceStatus.MiningSoftwareDeviceId)
						gpuStatus2 = list5[deviceStatus.MiningSoftwareDeviceId];
					else if (list5.Count > deviceStatus.ID)
						gpuStatus2 = list5[deviceStatus.ID];
				}
				// Devices with no match keep their previous values.
				if (gpuStatus2 != null)
					ApplyGpuStatus(deviceStatus, gpuStatus2);
				num++;
			}
		}
		catch (Exception)
		{
		}
	}

	private void ApplyGpuStatus(DeviceStatus device, GpuStatus gpu)
	{
		// Overwrites every general field from the reading on each call.
		device.FanPercent = SensorValues.GetInt(gpu.FanPercent);
		device.FanSpeed = SensorValues.GetInt(gpu.FanRpm);
		device.GpuClock = SensorValues.GetInt(gpu.CoreClock);
		device.MemoryClock = SensorValues.GetInt(gpu.MemoryClock);
		device.GpuActivity = SensorValues.GetInt(gpu.Load);
		device.Temperature = SensorValues.GetInt(gpu.Temperature);
		device.GpuVoltage = SensorValues.GetDouble(gpu.Voltage);
		device.PowerUsage = SensorValues.GetInt(gpu.Power);
		device.Name = gpu.Name;
		device.SubvendorName = gpu.SubvendorName;
		device.TotalMemory = gpu.TotalMemory;
		device.MemoryVendor = gpu.MemoryVendor;
		device.MemoryType = gpu.MemoryType;
		int hotspotTemperature = SensorValues.GetInt(gpu.HotspotTemperature);
		int memoryTemperature = SensorValues.GetInt(gpu.MemoryTemperature);
		// Hotspot and memory temperatures and the bus id are only written when positive, so a
		// missing sensor does not erase an earlier value.
		if (hotspotTemperature > 0)
			device.HotspotTemperature = hotspotTemperature;
		if (memoryTemperature > 0)
			device.MemoryTemperature = memoryTemperature;
		if (gpu.PciBusId > 0)
			device.PciBusId = gpu.PciBusId;
	}

	/// <summary>
	///     Update available hardware monitoring for the specified last status update.
	/// </summary>
	public void ApplyCpuTemperatures(ref StatusUpdate statusUpdate)
	{
		// Runs only when both CPU devices and CPU readings exist; exceptions inside are swallowed.
		if (statusUpdate?.DeviceStatusList?.Count > 0 && statusUpdate?.SystemStatus?.CpuStatusList?.Count > 0)
		{
			List<DeviceStatus> list = statusUpdate.DeviceStatusList.FindAll(device => device.Type == DeviceType.CPU);
			if (list.Count > 0)
			{
				try
				{
					List<int> list2 = new List<int>();
					int num = 0;
					foreach (CpuStatus cpu in statusUpdate.SystemStatus.CpuStatusList)
					{
						// Per-core temperatures are used when reported, otherwise one package
						// temperature per CPU; package power is summed across all CPUs.
						if (cpu.CoreTempList?.Count > 0)
							list2.AddRange(cpu.CoreTempList.Select<SensorValues, int>(sensor => SensorValues.GetInt(sensor)));
						else
							list2.Add(SensorValues.GetInt(cpu.Temperature));
						num += SensorValues.GetInt(cpu.PackagePower);
					}
					// When there are exactly twice as many CPU devices as temperatures, each
					// reading serves two consecutive devices: with 4 readings and 8 devices,
					// devices 0 and 1 get reading 0 and devices 2 and 3 get reading 1.
					bool flag = list2.Count * 2 == list.Count;
					int num2 = 0;
					for (int i = 0; i < list.Count; i++)
					{
						if (list2.Count > num2)
							list[i].Temperature = list2[num2];
						else if (list2.Count > 0)
							list[i].Temperature = list2[0];
						// Total power is split evenly by integer division, so 95 over 2 devices
						// gives 47 each.
						list[i].PowerUsage = num / list.Count;
						if (!flag || i % 2 == 1)
							num2++;
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
