/*
 * Commands that set one value among a GPU's settings, plus the types that describe fan curves and
 * a GPU's parameter list. AbCommand carries a target value and flags. Its UpdateAbParameter writes
 * that value into an AbParameter and reports whether anything changed. AbCommandFanCurve overrides
 * Clone and UpdateAbParameter to carry and apply a list of temperature and fan-speed points. The
 * attributes on AbCommand let DataContractSerializer, protobuf-net and XmlSerializer all handle a
 * fan-curve command held in an AbCommand reference.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Entities;
using ProtoBuf;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace CaldeRia.Infrastructure.Contracts.Clocking
{
    [DataContract]
    [ProtoContract]
    [KnownType(typeof(AbCommandFanCurve))]
    [ProtoInclude(550, typeof(AbCommandFanCurve))]
    [XmlInclude(typeof(AbCommandFanCurve))]
    [Serializable]
    public class AbCommand : ICloneable
    {
        public AbCommand()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public int GpuId { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public AbSettingsType Type { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int Value { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public bool SetDefault { get; set; }

        [DataMember]
        [ProtoMember(5)]
        [DefaultValue(false)]
        public bool Auto { get; set; }

        [DataMember]
        [ProtoMember(6)]
        [DefaultValue(false)]
        public bool Force { get; set; }

        /// <summary>
        /// Virtual, so a fan-curve command cloned through an AbCommand reference keeps its curve.
        /// This version copies all six properties.
        /// </summary>
        public virtual object Clone()
        {
            return new AbCommand
            {
                GpuId = GpuId,
                Type = Type,
                Value = Value,
                SetDefault = SetDefault,
                Auto = Auto,
                Force = Force
            };
        }

        /// <summary>
        /// Returns false for null and when the parameter already holds this Value and Auto;
        /// otherwise it copies both and returns true. Only Value and Auto are compared or written.
        /// Example: Value 1200 with Auto false, against a parameter at 1100, writes 1200 and
        /// returns true; a second call then returns false.
        /// </summary>
        public virtual bool UpdateAbParameter(AbParameter abParameter)
        {
            if (abParameter == null)
            {
                return false;
            }

            if (abParameter.Value != this.Value || abParameter.AutoValue != this.Auto)
            {
                abParameter.Value = this.Value;
                abParameter.AutoValue = this.Auto;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [DataContract]
    [ProtoContract]
    [Serializable]
    public class AbCommandFanCurve : AbCommand
    {
        [DataMember]
        [ProtoMember(1)]
        public List<AbFanCurveValue> FanCurve { get; set; } = new List<AbFanCurveValue>();

        public AbCommandFanCurve()
        {
        }

        /// <summary>
        /// Force is copied along with the other base settings. The curve is
        /// copied through CloneHelper into the list the initializer already created.
        /// </summary>
        public override object Clone()
        {
            var res = new AbCommandFanCurve
            {
                GpuId = GpuId,
                Type = Type,
                Value = Value,
                SetDefault = SetDefault,
                Auto = Auto,
                Force = Force
            };

            CloneHelper.CopyFromBasicList(FanCurve, res.FanCurve);

            return res;
        }

        /// <summary>
        /// Only an AbParameterFanCurve can be updated; a null argument or any other parameter type
        /// returns false, and the base Value and Auto are not applied. Points are paired by
        /// position up to the shorter list. With five command points and three parameter points,
        /// only the first three are compared, and extra points on either side are left as they are.
        /// Returns true if any pair was rewritten.
        /// </summary>
        public override bool UpdateAbParameter(AbParameter abParameter)
        {
            var fanCurveParameter = abParameter as AbParameterFanCurve;
            if (fanCurveParameter == null)
            {
                return false;
            }

            bool changed = false;

            for (int i = 0; i < FanCurve.Count && i < fanCurveParameter.FanCurve.Count; ++i)
            {
                AbFanCurveValue value = FanCurve[i];
                AbFanCurve param = fanCurveParameter.FanCurve[i];

                if (value.Temperature != param.Temperature.Value ||
                    value.FanSpeed != param.FanSpeed.Value)
                {
                    param.Temperature.Value = value.Temperature;
                    param.FanSpeed.Value = value.FanSpeed;
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Returns a fresh five-point list on each call, with temperatures and fan speeds both
        /// rising, so callers may modify it freely.
        /// </summary>
        public static List<AbFanCurveValue> GetDefaultFanCurve()
        {
            List<AbFanCurveValue> fanCurve = new List<AbFanCurveValue>();

            fanCurve.Add(new AbFanCurveValue(30, 31));

            fanCurve.Add(new AbFanCurveValue(50, 34));

            fanCurve.Add(new AbFanCurveValue(57, 49));

            fanCurve.Add(new AbFanCurveValue(64, 64));

            fanCurve.Add(new AbFanCurveValue(72, 81));

            return fanCurve;
        }
    }

    [DataContract]
    [ProtoContract]
    [Serializable]
    public class AbFanCurve : ICloneable
    {
        public AbFanCurve()
        {
        }

        public AbFanCurve(AbValue temperature, AbValue fanSpeed)
        {
            Temperature = temperature;
            FanSpeed = fanSpeed;
        }

        [DataMember]
        [ProtoMember(1)]
        public AbValue Temperature { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public AbValue FanSpeed { get; set; }

        /// <summary>
        /// Calls Clone on both AbValue members rather than copying their references.
        /// </summary>
        public object Clone()
        {
            var res = new AbFanCurve
            {
                Temperature = Temperature.Clone(),
                FanSpeed = FanSpeed.Clone()
            };

            return res;
        }
    }

    [DataContract]
    [ProtoContract]
    [Serializable]
    public class AbFanCurveValue : ICloneable
    {
        public AbFanCurveValue()
        {
        }

        public AbFanCurveValue(int temperature, int fanSpeed)
        {
            Temperature = temperature;
            FanSpeed = fanSpeed;
        }

        [DataMember]
        [ProtoMember(1)]
        public int Temperature { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int FanSpeed { get; set; }

        /// <summary>
        /// Both members are ints, so the copy shares nothing with the source.
        /// </summary>
        public object Clone()
        {
            var res = new AbFanCurveValue(this.Temperature, this.FanSpeed);

            return res;
        }
    }

    [DataContract]
    [ProtoContract]
    [Serializable]
    public class AbGpu
    {
        public AbGpu()
        {
            // Makes ParameterList start empty rather than null for constructed instances.
            ParameterList = new List<AbParameter>();
        }

        [DataMember]
        [ProtoMember(1)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int ID { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int Temperature { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public List<AbParameter> ParameterList { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public bool SupportReset { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public int PciBusId { get; set; }

        /// <summary>
        /// SubvendorName and Hide carry no DataMember or ProtoMember, so DataContractSerializer and
        /// protobuf-net leave them out.
        /// </summary>
        public string SubvendorName { get; set; }

        public bool Hide { get; set; }
    }
}
