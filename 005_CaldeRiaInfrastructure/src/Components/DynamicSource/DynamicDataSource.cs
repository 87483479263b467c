/*
 * Describes an HTTP source for coin statistics: the URL, the request method, an optional body, the
 * expressions applied to the response, the provider type and optional credentials. Protobuf
 * serializes the members under field numbers 1 to 9, which must not be renumbered once data is
 * stored.
 */
using System.ComponentModel;
using CaldeRia.Infrastructure.Components.Currency;
using GARVARO.Infrastructure;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.DynamicSource
{
    [ProtoContract]
    public class DynamicDataSource
    {
        /// <summary>
        /// Sets GET here so that a new instance matches the DefaultValue declared on RequestMethod.
        /// </summary>
        public DynamicDataSource()
        {
            RequestMethod = "GET";
        }

        [ProtoMember(1), DefaultValue("")]
        public string Url { get; set; }

        [ProtoMember(2), DefaultValue("GET")]
        public string RequestMethod { get; set; }

        [ProtoMember(3), DefaultValue("")]
        public string PostBody { get; set; }

        [ProtoMember(4), DefaultValue("")]
        public string Expression { get; set; }

        [ProtoMember(5), DefaultValue("")]
        public string AdditionalExpression { get; set; }

        [ProtoMember(6)]
        public CoinStatProvider StatProvider { get; set; }

        [ProtoMember(7), DefaultValue(false)]
        public bool UseAuth { get; set; }
        [ProtoMember(8), DefaultValue("")]
        public string Username { get; set; }
        [ProtoMember(9), DefaultValue("")]
        public string Password { get; set; }

        /// <summary>
        /// Returns a member-by-member copy of all nine serialized properties. A property added to
        /// the class must also be added here, or clones will lose it.
        /// </summary>
        public DynamicDataSource Clone()
        {
            return new DynamicDataSource
            {
                Url = this.Url,
                RequestMethod = RequestMethod,
                PostBody = PostBody,
                Expression = Expression,
                AdditionalExpression = AdditionalExpression,
                StatProvider = StatProvider,
                UseAuth = UseAuth,
                Username = Username,
                Password = Password
            };
        }
    }
}
