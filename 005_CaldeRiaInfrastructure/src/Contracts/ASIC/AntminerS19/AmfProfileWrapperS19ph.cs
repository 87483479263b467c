/*
 * Defines the tuning options for one hardware variant over AmfProfileWrapper: a fixed firmware
 * type, three chains of 180 chips, no frequency or voltage tables, and 24 selectable profiles.
 * ProfileType maps an enum onto the base's IntValue. GetMiningProfileList builds a fresh list on
 * each call, in which every entry carries its own new wrapper holding that entry's enum member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AmfProfileWrapperS19ph : AmfProfileWrapper
    {
        /// <summary>
        /// Sets only the firmware type. The profile value and ProfileQueryStringName keep whatever
        /// the base gives them.
        /// </summary>
        public AmfProfileWrapperS19ph()
        {
            FirmwareType = AmfType.AntminerS19ph;
        }

        /// <summary>
        /// profileQueryStringName defaults to null, which is what every wrapper built inside
        /// GetMiningProfileList gets.
        /// </summary>
        public AmfProfileWrapperS19ph(AmfProfileTypeS19ph profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS19ph;
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable => new int[0];

        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();

        public override int ChainCount => 3;

        /// <summary>
        /// ChainCount and ChipCount are constants here, not read from any device.
        /// </summary>
        public override int ChipCount => 180;

        public override bool ListProfilePower => true;

        /// <summary>
        /// Stored as an int in IntValue, so ProfileType and IntValue always agree, and setting one
        /// changes the other.
        /// </summary>
        public AmfProfileTypeS19ph ProfileType
        {
            get => (AmfProfileTypeS19ph) IntValue;
            set => IntValue = (int) value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profiles = new List<AmfProfile>();

            // Disabled goes through CreateProfileS19 with both arguments zero and stays first in
            // the list.
            profiles.Add(CreateProfileS19(0, 0, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.Disabled)));
            // Rows ascend in both arguments. The first equals the number in the enum member's
            // name, so a new row needs a matching AmfProfileTypeS19ph member.
            profiles.Add(CreateProfileS19(132, 3495, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH132)));
            profiles.Add(CreateProfileS19(136, 3635, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH136)));
            profiles.Add(CreateProfileS19(143, 3865, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH143)));
            profiles.Add(CreateProfileS19(149, 4200, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH149)));
            profiles.Add(CreateProfileS19(154, 4250, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH154)));
            profiles.Add(CreateProfileS19(160, 4400, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH160)));
            profiles.Add(CreateProfileS19(166, 4650, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH166)));
            profiles.Add(CreateProfileS19(171, 4855, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH171)));
            profiles.Add(CreateProfileS19(177, 5150, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH177)));
            profiles.Add(CreateProfileS19(183, 5415, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH183)));
            profiles.Add(CreateProfileS19(188, 5560, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH188)));
            profiles.Add(CreateProfileS19(193, 5725, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH193)));
            profiles.Add(CreateProfileS19(199, 6000, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH199)));
            // From 205 on, the first argument steps by 5 while the second's step shrinks: from
            // 6400 to 6700 is 300, but from 7600 to 7700 is 100.
            profiles.Add(CreateProfileS19(205, 6400, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH205)));
            profiles.Add(CreateProfileS19(210, 6700, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH210)));
            profiles.Add(CreateProfileS19(215, 6850, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH215)));
            profiles.Add(CreateProfileS19(220, 7000, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH220)));
            profiles.Add(CreateProfileS19(225, 7150, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH225)));
            profiles.Add(CreateProfileS19(230, 7250, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH230)));
            profiles.Add(CreateProfileS19(235, 7400, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH235)));
            profiles.Add(CreateProfileS19(240, 7500, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH240)));
            profiles.Add(CreateProfileS19(245, 7600, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH245)));
            profiles.Add(CreateProfileS19(250, 7700, new AmfProfileWrapperS19ph(AmfProfileTypeS19ph.TH250)));
            return profiles;
        }

    }
}
