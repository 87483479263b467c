/*
 * Carries five readings (power, power limit, input voltage, an upfreq completion flag and
 * environment temperature) as a protobuf-net message with no behavior of its own.
 */
namespace CaldeRia.Infrastructure.Contracts.Status
{
    using ProtoBuf;

    /// <summary>
    /// ImplicitFields.AllPublic lets protobuf-net number the public properties itself, in
    /// alphabetical order of name. Adding or renaming a public property can therefore shift the
    /// tags of others and break reading of earlier data.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllPublic)]
    public class WhatsminerStatus
    {
        private int _power;
        private int _powerLimit;
        private int _powerVoltageInput;
        private bool _upfreqComplete;
        private double _envTemp;

        public WhatsminerStatus()
        {
        }

        public int Power
        {
            get { return _power; }
            set { _power = value; }
        }

        public int PowerLimit
        {
            get { return _powerLimit; }
            set { _powerLimit = value; }
        }

        public int PowerVoltageInput
        {
            get { return _powerVoltageInput; }
            set { _powerVoltageInput = value; }
        }

        public bool UpfreqComplete
        {
            get { return _upfreqComplete; }
            set { _upfreqComplete = value; }
        }

        public double EnvTemp
        {
            get { return _envTemp; }
            set { _envTemp = value; }
        }
    }
}
