using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Status;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.NetworkScan
{
    /// <summary>
    /// Represents a single miner found as a result of the network scan.
    /// </summary>
    [DataContract, ProtoContract]
    public class ScannedNetworkMiner
    {
        /// <summary>
        /// Backing fields. The ProtoMember numbers 1 to 6 on the properties below must not be
        /// reused or renumbered.
        /// </summary>
        string address;
        /// <summary>
        /// False means the miner was not recognised, so usually only the network status and
        /// hostname are filled in.
        /// </summary>
        bool isManagedMiner;
        ConfigStatus configStatus;
        string configuredHostname;
        /// <summary>
        /// The MAC address may be the only way to derive details such as the worker name when the
        /// miner cannot be queried for them.
        /// </summary>
        string macAddress;
        string workerName;

        /// <summary>
        /// ConfigStatus is created eagerly so consumers can read it without a null check.
        /// Deserialization may still replace it.
        /// </summary>
        public ScannedNetworkMiner()
        {
            // A default status, overwritten once the scan learns whether the miner is connected.
            ConfigStatus = new ConfigStatus();
        }

        /// <summary>
        /// Gets or sets discovered miner address in IPv4 format.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public string Address { get => address; set => address = value; }

        /// <summary>
        /// Gets or sets a value indicating whether discovered miner has an exact configuration managed by CaldeRia.
        /// If this is false, CaldeRia didn't recognize the miner (in which case the data would be usually limited to network status and hostname).
        /// In the GUI this would would typically result in miner being create in the "Ignored" status until the user examines the miner.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public bool IsManagedMiner { get => isManagedMiner; set => isManagedMiner = value; }

        /// <summary>
        /// Gets or sets miner status - typically set to the known values of Connected or Disconnected.
        /// </summary>
        [DataMember, ProtoMember(3)]
        public ConfigStatus ConfigStatus { get => configStatus; set => configStatus = value; }

        /// <summary>
        /// Gets or sets configured miner hostname - typically populated when the miner is not CaldeRia-managed.
        /// </summary>
        [DataMember, ProtoMember(4)]
        public string ConfiguredHostname { get => configuredHostname; set => configuredHostname = value; }

        /// <summary>
        /// Gets or sets miner hardware's MAC address. If found during scan, this could be used to derive various other details that cannot be queried from the miners (for example worker name).
        /// </summary>
        [DataMember, ProtoMember(5)]
        public string MacAddress { get => macAddress; set => macAddress = value; }

        /// <summary>
        /// Gets or sets miner worker name. If available, could be populated from the pool or from MAC address associated with Antminer.
        /// </summary>
        [DataMember, ProtoMember(6)]
        public string WorkerName { get => workerName; set => workerName = value; }
    }
}
