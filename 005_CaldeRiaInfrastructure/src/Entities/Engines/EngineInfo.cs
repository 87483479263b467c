/*
 * Describes one installable engine package: its identity, download and unpack locations, supported
 * and dual algorithms, and target device types. Protobuf serializes only the members tagged with
 * ProtoMember. The algorithm lists therefore travel as single strings and are rebuilt through the
 * SupportedAlgorithms and NeverSupportedAlgorithms setters, while XmlIgnore members are left out
 * of XML serialization. The path helpers derive the unpack folder from ExtractPath, from
 * DownloadZip or from the file name at the end of DownloadUrl, and GetInstancePath builds on that
 * result. Clone gives each copy its own lists and maps, so one engine can be changed without
 * touching another.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Devices;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#pragma warning disable 419

namespace CaldeRia.Infrastructure.Entities.Engines
{
	[ProtoContract]
	public class EngineInfo : ICloneable
	{
		#region Properties

		/// <summary>
		/// ProtoMember numbers are the wire tags of serialized data, so renumbering or reusing one
		/// makes previously stored data read into the wrong property.
		/// </summary>
		[ProtoMember(1)]
		public string EngineType { get; set; }

		[ProtoMember(2)]
		public string SupportedAlgorithms
		{
			// Exposes the AlgorithmList as one string for serialization. Reading flattens the list
			// and writing replaces it with a newly parsed one, so this string is the form in which
			// SupportedAlgorithmList is stored.
			get => SupportedAlgorithmList.ToSingleString();
			set => SupportedAlgorithmList = new AlgorithmList(value);
		}

		[ProtoMember(3)]
        public string NeverSupportedAlgorithms
        {
            get => NeverSupportedAlgorithmList.ToSingleString();
            set => NeverSupportedAlgorithmList = new AlgorithmList(value);
        }
        [ProtoMember(4)]
		public string Name { get; set; }

		[ProtoMember(5)]
		public string Version { get; set; }

		[ProtoMember(6)]
		public string Info_NotUsed { get; set; }

		[ProtoMember(7)]
		public string DownloadZip { get; set; }

		[ProtoMember(8)]
		public string DownloadUrl { get; set; }

		[ProtoMember(9)]
		public string DownloadSecondaryUrl { get; set; }

		[ProtoMember(10)]
		public string Executable { get; set; }

		[ProtoMember(11)]
		public string ExtractPath { get; set; }

		[ProtoMember(12)]
		public string InstancePath { get; set; }

		[ProtoMember(13)]
		public List<DeviceType> DeviceTypes { get; set; }

		[ProtoMember(14)]
		public string ZipPassword { get; set; }

		[XmlIgnore]
		public string Description => Name + (!string.IsNullOrEmpty(Version) && !IsUserCustomized ? " (" + Version + ")" : string.Empty);

		[XmlIgnore]
		public AlgorithmList SupportedAlgorithmList { get; set; }

		[XmlIgnore]
		public AlgorithmList NeverSupportedAlgorithmList { get; set; }

        [XmlIgnore]
		public Dictionary<string, string> AlgorithmArgumentMap { get; set; }

		[XmlIgnore]
		public Dictionary<string, string> DualAlgorithmMap { get; set; }

		[XmlIgnore]
		public AlgorithmList DualPrimaryList { get; set; }

		[XmlIgnore]
		public string SupportUrl { get; set; }

		[XmlIgnore]
		public CaldeRia.Infrastructure.Engines.Common.Prepare.GpuSelect GpuSelect { get; set; }

		[XmlIgnore]
		public bool IsUserCustomized { get; set; }

		[XmlIgnore]
		public bool Enabled { get; set; } = true;

		#endregion Properties

		#region Constructors

		public EngineInfo()
		{
			SupportedAlgorithmList = new AlgorithmList();
			NeverSupportedAlgorithmList = new AlgorithmList();
			AlgorithmArgumentMap = new Dictionary<string, string>();
			DualAlgorithmMap = new Dictionary<string, string>();
			DualPrimaryList = new AlgorithmList();
			DeviceTypes = new List<DeviceType>();
		}

		#endregion Constructors

		#region Methods

		public string GetEffectiveVersion()
		{
			// User customized engines report no version, the same rule Description follows.
			return !IsUserCustomized ? Version : null;
		}

		public bool CanDownload()
		{
			return !string.IsNullOrEmpty(DownloadUrl);
		}

		/// <summary>
		/// Adds every key of AlgorithmArgumentMap to SupportedAlgorithmList without clearing the
		/// list first, and returns the same instance so the call can be chained after an object
		/// initializer.
		/// </summary>
		public EngineInfo GenerateSuppportedList()
		{
			foreach (KeyValuePair<string, string> pair in AlgorithmArgumentMap)
				SupportedAlgorithmList.Add(pair.Key);

			return this;
		}

		public string GetInstancePath()
		{
			// Null means the engine has no instance folder and empty means the extract folder
			// itself; any other value is a subfolder, e.g. ExtractPath "tool" with InstancePath
			// "x64" gives "tool_" combined with "x64".
			if (InstancePath == null)
				return null;

			if (InstancePath == string.Empty)
				return GetExtractPath();

			return System.IO.Path.Combine(GetExtractPath(), InstancePath);
		}

		public string GetExtractPath()
		{
			// Without ExtractPath the folder name is the DownloadZip name, or else the name taken
			// from DownloadUrl, minus its extension. An underscore is appended in every case, e.g.
			// DownloadZip "tool.7z" gives "tool_" and ExtractPath "bin" gives "bin_".
			string path = ExtractPath;
			if (string.IsNullOrEmpty(path))
				path = System.IO.Path.GetFileNameWithoutExtension(!string.IsNullOrEmpty(DownloadZip) ? DownloadZip : GetZipFilename());

			return path + "_";
		}

		public object Clone()
		{
			// Lists and maps are rebuilt rather than assigned, so the clone and the source share
			// no algorithm list, map or device list.
			EngineInfo engine = new EngineInfo();

			engine.EngineType = EngineType;
			engine.SupportedAlgorithmList = SupportedAlgorithmList.Clone();
			engine.NeverSupportedAlgorithmList = NeverSupportedAlgorithmList.Clone();
			engine.AlgorithmArgumentMap = new Dictionary<string, string>(AlgorithmArgumentMap);
			engine.DualAlgorithmMap = new Dictionary<string, string>(DualAlgorithmMap);
			engine.DualPrimaryList = DualPrimaryList.Clone();

			engine.Name = Name;
			engine.SupportUrl = SupportUrl;
			engine.GpuSelect = GpuSelect;

			engine.Version = Version;
			engine.DownloadZip = DownloadZip;
			engine.DownloadUrl = DownloadUrl;
			engine.DownloadSecondaryUrl = DownloadSecondaryUrl;

			engine.Executable = Executable;
			engine.ExtractPath = ExtractPath;
			engine.InstancePath = InstancePath;
			engine.ZipPassword = ZipPassword;

			engine.Enabled = Enabled;

			CloneHelper.CopyFromPrimitiveList(DeviceTypes, engine.DeviceTypes);

			return engine;
		}

		public string GetAlgorithmByMapValue(string value)
		{
			// Reverse lookup from an engine argument value to its algorithm key, ignoring case.
			// Null or empty input returns null, and when several keys share the value, the one met
			// first in dictionary enumeration order is returned.
			if (!string.IsNullOrEmpty(value))
			{
				foreach (KeyValuePair<string, string> pair in AlgorithmArgumentMap)
				{
					if (value.Equals(pair.Value, StringComparison.OrdinalIgnoreCase))
						return pair.Key;
				}
			}

			return null;
		}

		private string GetZipFilename()
		{
			if (string.IsNullOrEmpty(DownloadUrl))
				return string.Empty;

			// The URL is lowercased, cut after its last slash or backslash and stripped of ".zip"
			// and ".exe" wherever they occur, e.g. "files/Tool.ZIP" gives "tool". A separator only
			// at position 0, or no separator at all, yields an empty name.
			string url = DownloadUrl.ToLower();

			int index = url.LastIndexOfAny(new[] { '/', '\\' });
			if (index > 0)
				return url.Substring(index + 1).Replace(".zip", string.Empty).Replace(".exe", string.Empty);

			return string.Empty;
		}

		public string GetEffectiveZipFilename()
		{
			if (string.IsNullOrEmpty(DownloadZip))
				return GetZipFilename();

			return DownloadZip;
		}

		/// <summary>
		/// Each device check treats a null DeviceTypes list as no match; IsIntel accepts either a
		/// GPU or an INTEL entry.
		/// </summary>
		public bool IsNvidia => DeviceTypes?.Contains(DeviceType.NVIDIA) == true;

		public bool IsAmd => DeviceTypes?.Contains(DeviceType.AMD) == true;

		public bool IsIntel => DeviceTypes?.Contains(DeviceType.GPU) == true || DeviceTypes?.Contains(DeviceType.INTEL) == true;

		public bool IsCpu => DeviceTypes?.Contains(DeviceType.CPU) == true;

		public bool IsAsic => DeviceTypes?.Contains(DeviceType.ASIC) == true;

		public bool IsFpga => DeviceTypes?.Contains(DeviceType.PGA) == true;

		/// <summary>
		/// Gets device type in a display or UI user friendly format
		/// </summary>
		public string GetDeviceTypeDisplay()
		{
			return GetDeviceTypeDisplay(DeviceTypes);
		}

        /// <summary>
        /// INTEL and GPU share the display name "GPU" and PGA is shown as "FPGA"; any type missing
        /// from this table is dropped from display output.
        /// </summary>
        private static readonly Dictionary<DeviceType, string> DeviceTypeNames = new Dictionary<DeviceType, string>()
        {
            { DeviceType.AMD, "AMD" },
            { DeviceType.ASIC, "Asic" },
            { DeviceType.CPU, "CPU" },
            { DeviceType.GPU, "GPU" },
            { DeviceType.NVIDIA, "nVidia" },
            { DeviceType.PGA, "FPGA" },
            { DeviceType.INTEL, "GPU" },
        };

        /// <summary>
        /// Gets device type names in a display or UI user friendly format
        /// </summary>
        public static string GetDeviceTypeDisplay(List<DeviceType> list)
        {
            // Names are joined with "/", e.g. [AMD, NVIDIA] gives "AMD/nVidia", and a null list
            // gives an empty string.
            return list != null
                ? string.Join("/", list.ConvertAll((x) =>
                {
                    return DeviceTypeNames.TryGetValue(x, out var name) ? name : null;
                }).FindAll((x) => x != null))
                : string.Empty;
        }

        public static List<string> GetDeviceTypeDisplayList(List<DeviceType> list)
        {
            return list != null
                ? list.ConvertAll((x) =>
                {
                    return DeviceTypeNames.TryGetValue(x, out var name) ? name : null;
                }).FindAll((x) => x != null)
                : new List<string>();
        }

        public AlgorithmList GetAlgorithmsExceptDual()
        { 
            // Works on a copy, so removing the dual algorithm keys leaves SupportedAlgorithmList
            // unchanged.
            AlgorithmList algos = new AlgorithmList(SupportedAlgorithmList);
            foreach (KeyValuePair<string, string> pair in DualAlgorithmMap)
                algos.RemoveItem(pair.Key);

            return algos;
        }

        public bool HasDualAlgorithm(string algo)
        {
            return DualAlgorithmMap?.ContainsKey(algo) == true;
        }

        public AlgorithmList GetDualAlgorithmList()
        {
            AlgorithmList algos = new AlgorithmList();
            if (DualAlgorithmMap != null)
            {
                foreach (KeyValuePair<string, string> pair in DualAlgorithmMap)
                    algos.Add(pair.Key);
            }
            return algos;
        }

        public List<string> GetDeviceTypeList()
        {
            // Uses enum names rather than DeviceTypeNames, so PGA stays "PGA" here.
            List<string> list = new List<string>();
            if (DeviceTypes != null)
            {
                foreach (DeviceType type in DeviceTypes)
                    list.Add(type.ToString());
            }
            return list;
        }

        #endregion Methods
    }
}
