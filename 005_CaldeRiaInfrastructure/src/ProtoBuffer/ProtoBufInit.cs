/*
 * Builds a protobuf-net RuntimeTypeModel for the infrastructure contracts. GetTypeModel creates a
 * new model on each call and registers StringPair through a surrogate with Key and Value as fields
 * 1 and 2. It also registers each listed collection item type with an extra ID field.
 */
using System;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;
using ProtoBuf;
using ProtoBuf.Meta;

namespace CaldeRia.Infrastructure.ProtoBuffer
{
    public static class ProtoBufInit
    {
        public static RuntimeTypeModel GetTypeModel()
        {
            RuntimeTypeModel model = RuntimeTypeModel.Create();
            // With implicit zero defaults off, zero and default values are written explicitly
            // instead of being omitted.
            model.UseImplicitZeroDefaults = false;

            // Passing false skips protobuf-net's attribute-based setup for StringPair, so it is
            // serialized entirely through the surrogate. The surrogate's implicit conversions
            // translate in both directions.
            model.Add(typeof(StringPair), false).SetSurrogate(typeof(StringPairSurrogate));

            // The ID of the collection items is declared on their common base Configurable<T>,
            // which is no contract of its own: it is written as field 1000 of each item type.
            foreach (Type type in new[] { typeof(MinerBase), typeof(PoolBase), typeof(Host), typeof(ClockingProfile), typeof(ClockingGroup),
                                          typeof(DeviceProfile), typeof(AlgorithmInfo), typeof(PoolBalance) })
            {
                // Passing true applies each type's own contract attributes before field 1000 is
                // appended.
                model.Add(type, true).AddField(1000, "ID");
            }
            return model;
        }
    }

    [ProtoContract]
    public class StringPairSurrogate
    {
        public StringPairSurrogate() { }

        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string Value { get; set; }

        public static implicit operator StringPairSurrogate(StringPair pair)
        {
            // Null maps to null in both conversions, so a null pair stays null through a round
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
