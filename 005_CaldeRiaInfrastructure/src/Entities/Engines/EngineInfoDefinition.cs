/*
 * Holds the catalogue entry for one engine type and turns it into EngineInfo objects. The entry
 * combines shared algorithm maps and device types with separate Windows and Linux platform data.
 * GetHighestVersion, GetVersion and GetComputeVersion each pick a platform and a version entry.
 * CreateInfoFromVersion then merges the definition, platform and version values into a new
 * EngineInfo, while the version lookup itself is left to EngineInfoPlatform.GetEngineInfoVersion.
 */
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Entities.Engines
{	

	public class EngineInfoDefinition
	{
		#region Properties

		public string EngineType { get; set; }

		public string Name { get; set; }

		public string SupportUrl { get; set; }

		public List<DeviceType> DeviceTypes { get; set; }

		public bool ExcludeFromListing { get; set; }

		public EngineInfoPlatform Windows { get; set; }

		public EngineInfoPlatform Linux { get; set; }

		public Dictionary<string, string> AlgorithmArgumentMap { get; set; }

		public Dictionary<string, string> DualAlgorithmMap { get; set; }

		public List<string> DualPrimaryList { get; set; }

		public CaldeRia.Infrastructure.Engines.SoftwareDefs.EngineFeatures Features { get; set; }

		public CaldeRia.Infrastructure.Engines.Common.Prepare.GpuSelect GpuSelect { get; set; }
		#endregion Properties

		#region Constructors

		public EngineInfoDefinition()
		{
			DeviceTypes = new List<DeviceType>();
        	AlgorithmArgumentMap = new Dictionary<string, string>();
        	DualAlgorithmMap = new Dictionary<string, string>();
        	DualPrimaryList = new List<string>();
        }
		#endregion Constructors

		#region Methods

		public EngineInfo GetHighestVersion(bool isWindows = true)
		{
			EngineInfo info = null;
			EngineInfoPlatform infoPlatform = GetPlatform(isWindows);
			// Takes the first entry of the platform's Versions list. With no platform, no versions
			// or a null first entry, a basic EngineInfo holding only type, name and device types
			// is returned, so the result is never null.
			if (infoPlatform?.Versions?.Count > 0)
				info = CreateInfoFromVersion(infoPlatform, infoPlatform.Versions[0]);

			return info ?? CreateBasicInfo();
		}

		public EngineInfo GetVersion(EngineAlgorithmSettings engineSettings, string fallbackComputeVersion, bool isWindows = true)
		{
			EngineInfoPlatform infoPlatform = GetPlatform(isWindows);
			// GetVersion and GetComputeVersion differ only in the flag passed to
			// GetEngineInfoVersion; both return null when the platform is missing or no version
			// entry is found.
			EngineInfoVersion infoVersion = infoPlatform?.GetEngineInfoVersion(engineSettings, fallbackComputeVersion, true);
			return CreateInfoFromVersion(infoPlatform, infoVersion);
		}

		public EngineInfo GetComputeVersion(EngineAlgorithmSettings engineSettings, string computeVersion, bool isWindows)
		{
			EngineInfoPlatform infoPlatform = GetPlatform(isWindows);
			EngineInfoVersion infoVersion = infoPlatform?.GetEngineInfoVersion(engineSettings, computeVersion, false);
			return CreateInfoFromVersion(infoPlatform, infoVersion);
		}

		public EngineInfoPlatform GetPlatform(bool isWindows)
		{
			return isWindows ? Windows : Linux;
		}

		private EngineInfo CreateInfoFromVersion(EngineInfoPlatform platform, EngineInfoVersion infoVersion)
		{
			// Values are layered: definition first, then platform, then any non-empty version
			// field overrides the platform one, e.g. platform Executable "a.exe" with an empty
			// version Executable keeps "a.exe".
			if (platform == null || infoVersion == null)
				return null;

			// Assign a foundation object
			EngineInfo engineInfo = new EngineInfo()
			{
				EngineType = this.EngineType,
				Name = this.Name,
				SupportUrl = this.SupportUrl,

				// Setup by platform
				Version = infoVersion.Version,
				Executable = platform.Executable,
				ExtractPath = platform.ExtractPath,
				InstancePath = platform.InstancePath,

				// Setup in common
				AlgorithmArgumentMap = this.AlgorithmArgumentMap,
				DualAlgorithmMap = this.DualAlgorithmMap,
				DualPrimaryList = new AlgorithmList(this.DualPrimaryList.ToArray()),
				DeviceTypes = this.DeviceTypes,
				GpuSelect = this.GpuSelect,

			}.GenerateSuppportedList();

			// SupportedAlgorithmList has already been filled from the AlgorithmArgumentMap keys by
			// GenerateSuppportedList; download fields and the zip password come only from the
			// version entry.
			if (!string.IsNullOrEmpty(infoVersion.DownloadUrl))
				engineInfo.DownloadUrl = infoVersion.DownloadUrl;

			if (!string.IsNullOrEmpty(infoVersion.DownloadSecondaryUrl))
				engineInfo.DownloadSecondaryUrl = infoVersion.DownloadSecondaryUrl;

			if (!string.IsNullOrEmpty(infoVersion.DownloadZip))
				engineInfo.DownloadZip = infoVersion.DownloadZip;

			if (!string.IsNullOrEmpty(infoVersion.Executable))
				engineInfo.Executable = infoVersion.Executable;

			if (!string.IsNullOrEmpty(infoVersion.InstancePath))
				engineInfo.InstancePath = infoVersion.InstancePath;

			if (!string.IsNullOrEmpty(infoVersion.ZipPassword))
				engineInfo.ZipPassword = infoVersion.ZipPassword;

			// AlgorithmArgumentMap, DualAlgorithmMap and DeviceTypes are the definition's own
			// instances, not copies. Changes made on the returned EngineInfo therefore reach the
			// definition and every other EngineInfo built from it, whereas DualPrimaryList is
			// copied into a new AlgorithmList.
			return engineInfo;
		}

		private EngineInfo CreateBasicInfo()
		{
			// Fallback without platform data, so paths, version and download fields stay unset.
			return new EngineInfo()
			{
				EngineType = this.EngineType,
				Name = this.Name,
				DeviceTypes = this.DeviceTypes,
			};
		}

		#endregion Methods
	}
}
