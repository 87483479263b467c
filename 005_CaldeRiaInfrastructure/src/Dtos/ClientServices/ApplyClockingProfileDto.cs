/*
 * Bundles a miner list, a ClockingProfile and a list of AbGpu entries into one protobuf-only
 * request.
 */
namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using System.Collections.Generic;

    using CaldeRia.Infrastructure.Contracts.Clocking;

    using ProtoBuf;

    [ProtoContract()]
    public sealed class ApplyClockingProfileDto
    {
        private ListIdentityDto _minerList;
        private ClockingProfile _clockingProfile;
        private List<AbGpu> _selectedGpus;

        /// <summary>
        /// Nothing is initialized here, so all three members stay null until assigned and receivers
        /// must check each one.
        /// </summary>
        public ApplyClockingProfileDto()
        {
        }

        [ProtoMember(1)]
        public ListIdentityDto MinerList
        {
            get { return _minerList; }
            set { _minerList = value; }
        }

        [ProtoMember(2)]
        public ClockingProfile ClockingProfile
        {
            get { return _clockingProfile; }
            set { _clockingProfile = value; }
        }

        /// <summary>
        /// Unlike the lists in SystemStatus, this list is not created by the constructor.
        /// </summary>
        [ProtoMember(3)]
        public List<AbGpu> SelectedGpus
        {
            get { return _selectedGpus; }
            set { _selectedGpus = value; }
        }
    }
}
