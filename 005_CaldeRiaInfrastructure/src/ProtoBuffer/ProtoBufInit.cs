using GARVARO.Infrastructure;
using ProtoBuf;
using ProtoBuf.Meta;

namespace CaldeRia.Infrastructure.ProtoBuffer
{
    public static class ProtoBufInit
    {
        /// <summary>
        /// Builds a new model on each call, so callers should reuse the result rather than rebuild
        /// it for every operation.
        /// </summary>
        public static RuntimeTypeModel GetTypeModel()
        {
            RuntimeTypeModel model = TypeModel.Create();
            // With implicit zero defaults off, zero and false values are always written and read
            // back rather than being treated as unset.
            model.UseImplicitZeroDefaults = false;

            // StringPair is not itself a protobuf contract; it is written through the surrogate as
            // field 1 Key and field 2 Value.
            model.Add(typeof(StringPair), false).SetSurrogate(typeof(StringPairSurrogate));
            return model;
        }
    }

    [ProtoContract]
    public class StringPairSurrogate
    {
        /// <summary>
        /// protobuf-net needs a parameterless constructor to create the surrogate while reading.
        /// </summary>
        public StringPairSurrogate() { }

        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string Value { get; set; }

        public static implicit operator StringPairSurrogate(StringPair pair)
        {
            // Null maps to null in both directions, so a null pair remains null after a round
            // trip.
            if (pair == null) return null;
            return new StringPairSurrogate
            {
                Key = pair.Key,
                Value = pair.Value
            };
        }

        public static implicit operator StringPair(StringPairSurrogate pair)
        {
            if (pair == null) return null;
            return new StringPair
            {
                Key = pair.Key,
                Value = pair.Value
            };
        }
    }
}
