/*
 * Links a pool URL to a CoinRef in one protobuf-only request.
 */
namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using CaldeRia.Infrastructure.Components.Currency;

    using ProtoBuf;

    [ProtoContract()]
    public sealed class DefinePoolCoinDto
    {
        public DefinePoolCoinDto()
        {
        }

        /// <summary>
        /// These fields follow the constructor in source order, which does not affect when they are
        /// initialized. Both start null.
        /// </summary>
        private string _poolUrl;
        private CoinRef _coinRef;

        [ProtoMember(1)]
        public string PoolUrl
        {
            get { return _poolUrl; }
            set { _poolUrl = value; }
        }

        [ProtoMember(2)]
        public CoinRef Coin
        {
            get { return _coinRef; }
            set { _coinRef = value; }
        }
    }
}
