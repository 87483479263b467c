/*
 * Protobuf message that names a clocking profile by id and ClockingProfileType, together with a
 * target host id, in fields 1 to 3.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using Contracts.Clocking;
    using ProtoBuf;

    [ProtoContract]
    public class SetClockingProfileDto
    {
        private int profileId;
        private ClockingProfileType clockingProfileType;
        private int hostId;

        public SetClockingProfileDto()
        { }

        [ProtoMember(1)]
        public int ProfileId
        {
            get => profileId;
            set => profileId = value;
        }

        [ProtoMember(2)]
        public ClockingProfileType ClockingProfileType
        {
            get => clockingProfileType;
            set => clockingProfileType = value;
        }

        /// <summary>
        /// An unset HostId reads as 0, and nothing here tells a missing host from host 0.
        /// </summary>
        [ProtoMember(3)]
        public int HostId
        {
            get => hostId;
            set => hostId = value;
        }
    }
}
