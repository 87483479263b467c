/*
 * Represents a batch network command for Antminers, carrying credentials, flags for updating IP
 * settings and hostname, static address fields and two per-miner lists, and can be serialized by
 * protobuf-net and DataContract. The constructor sets the command type and creates both lists.
 * CloneFrom builds a new instance, runs the inherited Copy, then copies the scalar fields by
 * assignment and hands each list to CloneHelper.CopyFromBasicList together with the clone's own
 * empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [ProtoContract]
    [DataContract]
    public class BatchAntminerNetworkCommand : BatchMinerCommand, ICommandCredentials
    {
        public BatchAntminerNetworkCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.AntminerNetwork;
            // Both lists start empty, so a new command, and the clone built in CloneFrom, has
            // non-null target lists to pass to CloneHelper.
            HostnamePerMinerList = new List<HostnamePerMiner>();
            IpPerMinerList = new List<HostnamePerMiner>();
        }
    
        [ProtoMember(1)]
        [DataMember]
        public string Username { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// The two update flags and IsStatic are stored independently, and nothing in this class
        /// ties the address fields or Hostname to them.
        /// </summary>
        [ProtoMember(3)]
        [DataMember]
        public bool UpdateIpSettings { get; set; }

        [ProtoMember(4)]
        [DataMember]
        public bool UpdateHostname { get; set; }

        [ProtoMember(5)]
        [DataMember]
        public bool IsStatic { get; set; }

        [ProtoMember(6)]
        [DataMember]
        public string IpAddress { get; set; }

        [ProtoMember(7)]
        [DataMember]
        public string NetMask { get; set; }

        [ProtoMember(8)]
        [DataMember]
        public string DefaultGateway { get; set; }

        [ProtoMember(9)]
        [DataMember]
        public string DnsServer { get; set; }

        [ProtoMember(10)]
        [DataMember]
        public string Hostname { get; set; }

        [ProtoMember(11)]
        [DataMember]
        public List<HostnamePerMiner> HostnamePerMinerList { get; set; }

        /// <summary>
        /// IpPerMinerList uses HostnamePerMiner as its element type, the same as
        /// HostnamePerMinerList.
        /// </summary>
        [ProtoMember(12)]
        [DataMember]
        public List<HostnamePerMiner> IpPerMinerList { get; set; }

        public override BatchMinerCommand CloneFrom()
        {
            var clone = new BatchAntminerNetworkCommand();
            Copy(this, clone);
            CopyFromBasic(this, clone);
            return clone;
        }

        private void CopyFromBasic(BatchAntminerNetworkCommand from, BatchAntminerNetworkCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            to.UpdateIpSettings = from.UpdateIpSettings;
            to.UpdateHostname = from.UpdateHostname;
            to.IsStatic = from.IsStatic;
            to.IpAddress = from.IpAddress;
            to.NetMask = from.NetMask;
            to.DefaultGateway = from.DefaultGateway;
            to.DnsServer = from.DnsServer;
            to.Hostname = from.Hostname;

            // The clone keeps the list objects its constructor created, because CloneHelper
            // receives them by value and cannot replace them, so it never shares the source's
            // lists.
            CloneHelper.CopyFromBasicList(from.HostnamePerMinerList, to.HostnamePerMinerList);
            CloneHelper.CopyFromBasicList(from.IpPerMinerList, to.IpPerMinerList);
        }
    }
}
