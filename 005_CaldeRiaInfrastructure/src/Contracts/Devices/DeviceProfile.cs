/*
 * Holds one device profile: the host, the GPUs, the profile engine, and setting values keyed by
 * DeviceSettingName. Both constructors run Init, so SettingValues starts as an empty dictionary.
 * Clone and CopyFromClone share Copy, which copies the lists and clones each DeviceSettingValues.
 * The lookup helpers read SettingValues and fall back to null, an empty list or NotSet when a
 * setting is absent. For data-contract serialization, the dictionary travels as an XML string
 * through ContractSettingValues; the protobuf tags declared here cover only members 1 to 5.
 */
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace CaldeRia.Infrastructure.Contracts.Devices
{
    using System = global::System;
	[ProtoContract]
	[DataContract]
	[Serializable()]
	public class DeviceProfile : Configurable<DeviceProfile>, IDescription
	{
		public DeviceProfile()
		{
			Init();
		}

		public DeviceProfile(DeviceProfile copy)
		{
			Init();
			Copy(copy, this);
		}
		
		[ProtoMember(1)]
		[DataMember()]
		public int HostId { get; set; }
		[ProtoMember(2)]
		[DataMember()]
		public string Description { get; set; }
		[ProtoMember(3)]
		[DataMember()]
		public DeviceAllocation Allocation { get; set; }
		[ProtoMember(4)]
		[DataMember()]
		public List<int> UseGpuList { get; set; }
		[ProtoMember(5)]
		[DataMember()]
		public ProfileEngine ProfileEngine { get; set; }


		/// <summary>
		/// Left out of data contracts, which carry ContractSettingValues instead; it has no
		/// protobuf tag either.
		/// </summary>
		[IgnoreDataMember()]
		public SerializableDictionary<DeviceSettingName, DeviceSettingValues> SettingValues { get; set; }

		/// <summary>
		/// The getter writes SettingValues as indented XML with DataContractSerializer. The setter
		/// parses that XML and replaces SettingValues, which becomes null if the root does not read
		/// as the dictionary type. The setter needs a non-null string, because StringReader rejects
		/// null. XmlIgnore stops XmlSerializer from writing this string form as well.
		/// </summary>
		[DataMember()]
		[System.Xml.Serialization.XmlIgnore()]
		public string ContractSettingValues
        {
			get
			{
				System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(SerializableDictionary<DeviceSettingName, DeviceSettingValues>));
				using (StringWriter sw = new StringWriter())
				{
					using (XmlTextWriter writer = new XmlTextWriter(sw))
					{
						writer.Formatting = Formatting.Indented;
						serializer.WriteObject(writer, SettingValues);
						writer.Flush();
						return sw.ToString();
					}
				}
			}
			set
            {
				System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(SerializableDictionary<DeviceSettingName, DeviceSettingValues>));
				using (StringReader sr = new StringReader(value))
				{
					using (XmlTextReader reader = new XmlTextReader(sr))
                    {
						// With no resolver, the reader does not fetch external resources, such as
						// DTDs or entities, that the XML refers to.
						reader.XmlResolver = null;
						SettingValues = serializer.ReadObject(reader) as SerializableDictionary<DeviceSettingName, DeviceSettingValues>;
                    }
                }
            }
        }


		/// <summary>
		/// These four have no serialization attributes, so neither the data contract nor the
		/// protobuf contract carries them; Copy still transfers them.
		/// </summary>
		public DeviceConfigurationMode ConfigurationMode { get; set; }
		public int GpuCount { get; set; }
        public bool HasSelectedProfileEngine { get; set; }
        public DeviceProfilePredefinedType PredefinedType { get; set; }

        
        /// <summary>
        /// A new instance is built on each read, with ID -1 and the localized none label; since
        /// Equals compares only ID, all of these instances are equal to one another.
        /// </summary>
        public static DeviceProfile DeviceProfileNone
        {
            get
            {
                DeviceProfile deviceProfile = new DeviceProfile();
				deviceProfile.ID = -1;
                deviceProfile.Description = Loc.None();
                return deviceProfile;
            }
        }

        /// <summary>
        /// Both constructors apply these defaults before any copy: engine marked as selected,
        /// Single mode, one GPU, and an empty settings dictionary.
        /// </summary>
        private void Init()
        {
			HasSelectedProfileEngine = true;
			ConfigurationMode = DeviceConfigurationMode.Single;
			GpuCount = 1;
			SettingValues = new SerializableDictionary<DeviceSettingName, DeviceSettingValues>();
		}

        public override void CopyFromClone(DeviceProfile clone)
        {
            Copy(clone, this);
        }

		public override DeviceProfile Clone()
        {
            return new DeviceProfile(this);
        }

        /// <summary>
        /// UseGpuList and SettingValues are rebuilt so that target and source do not share them,
        /// and each DeviceSettingValues is cloned. Other members are assigned directly. A null
        /// source dictionary still leaves the target with an empty dictionary, not null.
        /// </summary>
        private void Copy(DeviceProfile copyFrom, DeviceProfile copyTo)
        {
			copyTo.ID = copyFrom.ID;
			copyTo.HostId = copyFrom.HostId;
			copyTo.Description = copyFrom.Description;
			copyTo.Allocation = copyFrom.Allocation;
			copyTo.ProfileEngine = copyFrom.ProfileEngine;
			copyTo.HasSelectedProfileEngine = copyFrom.HasSelectedProfileEngine;

			if (copyFrom.UseGpuList == null)
			{
				copyTo.UseGpuList = null;
			}
			else
			{
				copyTo.UseGpuList = new List<int>(copyFrom.UseGpuList);
			}

			copyTo.SettingValues = new SerializableDictionary<DeviceSettingName, DeviceSettingValues>();
			if (copyFrom.SettingValues != null)
            {
				foreach (var sv in copyFrom.SettingValues)
                {
					copyTo.SettingValues.TryAdd(sv.Key, sv.Value.Clone());
                }
			}

			copyTo.ConfigurationMode = copyFrom.ConfigurationMode;
			copyTo.GpuCount = copyFrom.GpuCount;
			copyTo.PredefinedType = copyFrom.PredefinedType ;
		}
        

        /// <summary>
        /// Falls back to the ID; for example, ID 7 with an empty Description returns "Profile 7".
        /// </summary>
        public override string GetDescription()
		{
            if (!string.IsNullOrEmpty(Description))
            {
				return Description;
            }
            return "Profile " + this.ID.ToString();
        }

		/// <summary>
		/// Returns null when the setting is absent or has no entry for deviceId. There is no
		/// fallback to the all-devices entry, which is read only by passing -1.
		/// </summary>
		public string GetDeviceSettingValue(DeviceSettingName settingName, int deviceId)
        {
            if (SettingValues.ContainsKey(settingName))
			    return SettingValues[settingName].GetValue(deviceId);
		    return null;
        }

		/// <summary>
		/// Lists the IDs of devices that have their own value, leaving out the all-devices key -1;
		/// returns an empty list when the setting is absent.
		/// </summary>
		public List<int> GetDeviceSettingConfiguredDevices(DeviceSettingName settingName)
        {
			if (SettingValues.ContainsKey(settingName))
				return SettingValues[settingName].GetDeviceIDs();
			return new List<int>();
        }

		public DeviceSettingApplyMode GetDeviceSettingApplyMode(DeviceSettingName settingName)
		{
			if (SettingValues.ContainsKey(settingName))
				return SettingValues[settingName].ApplyMode;
			return DeviceSettingApplyMode.NotSet;
		}
				
		/// <summary>
		/// Identity is the ID alone, so two profiles with different settings but the same ID are
		/// equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var deviceProfile = obj as DeviceProfile;

			if ((obj == null) || (deviceProfile == null))
				return false;

			if (this.ID == deviceProfile.ID) 
				return true;

			return false;
		}

		/// <summary>
		/// The hash comes from ID, matching Equals, so equal profiles share a hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ID.GetHashCode();
		}
	}
}
