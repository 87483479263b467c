/*
 * Holds a small serializable reference to a coin (its class, short name and algorithm) and can
 * rebuild a coin object from it. The three members are marked for both DataContract and protobuf
 * serialization, so protobuf field numbers 1 to 3 must stay unchanged for stored data to read
 * back.
 */
using System;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts;
using GARVARO.Infrastructure;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Currency
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class CoinRef
    {
        public CoinRef()
        {

        }

        /// <summary>
        /// Always marks the reference as predefined. Use the CoinBase constructor to keep any other
        /// class.
        /// </summary>
        public CoinRef(string shortName, string algorithm)
        {
            Class = CoinClass.PreDefined;
            ShortName = shortName;
            Algorithm = algorithm;
        }

        public CoinRef(CoinBase coin)
        {
            // With a null coin nothing is copied, so Class keeps its enum default and both strings
            // stay null.
            if (coin != null)
            {
                Class = coin.Class;
                ShortName = coin.ShortName;
                Algorithm = coin.Algorithm;
            }
        }

        [DataMember]
        [ProtoMember(1)]
        public CoinClass Class { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string ShortName { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string Algorithm { get; set; }

        public CoinRef Clone()
        {
            return new CoinRef { Class = Class, ShortName = ShortName, Algorithm = Algorithm };
        }

        public CoinBase ToCoin()
        {
            CoinBase c;

            // A user-defined class yields a UserCoin, whose own initializer sets its class. Every
            // other class, predefined included, yields a Coin that carries the stored class.
            switch (Class)
            {
                case CoinClass.UserDefined:
                    c = new UserCoin() { ShortName = ShortName, Algorithm = Algorithm };
                    break;
                default:
                    c = new Coin() { ShortName = ShortName, Class = Class, Algorithm = Algorithm };
                    break;
            }

            return c;
        }
    }
}
