/*
 * Carries a miner id and a WindowOnly flag as a protobuf-only request. When unset they default to
 * 0 and false, so a receiver cannot tell an unset id from miner 0.
 */
namespace CaldeRia.Infrastructure.Dtos
{
    using ProtoBuf;

    [ProtoContract()]
    public class CaptureScreenDto
    {
        private int _minerId;
        private bool _windowOnly;

        public CaptureScreenDto()
        {
        }

        [ProtoMember(1)]
        public int MinerId
        {
            get { return _minerId; }
            set { _minerId = value; }
        }

        [ProtoMember(2)]
        public bool WindowOnly
        {
            get { return _windowOnly; }
            set { _windowOnly = value; }
        }
    }
}
