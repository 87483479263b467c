/*
 * Reports a ServiceState together with a version string as a protobuf-only message.
 */
namespace CaldeRia.Infrastructure.Contracts.System
{
    using ProtoBuf;

    [ProtoContract]
    public class ServiceStatus
    {
        private ServiceState _state;
        private string _version;

        public ServiceStatus()
        {
        }

        /// <summary>
        /// Sets only the state, so Version stays null unless it is assigned separately.
        /// </summary>
        public ServiceStatus(ServiceState state)
        {
            State = state;
        }

        [ProtoMember(1)]
        public ServiceState State
        {
            get { return _state; }
            set { _state = value; }
        }

        [ProtoMember(2)]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
