using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Foundation.Bitmain;
using CaldeRia.Infrastructure.Contracts.Profiles;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS19
{
    /// <summary>
    ///     Aggregate logic for getting a list of mining profiles.
    ///     Typically one would go to the settings pages and find
    ///     a list of miner specific overclocking profiles.
    /// </summary>
    [DataContract]
    [ProtoBuf.ProtoContract]
    [Serializable]
    public class AmfProfileWrapperS19j : AmfProfileWrapper
    {
        /// <summary>
        ///     Default public constructor, because protocol buffer serializer dialect
        ///     whines about constructors that has arguments. Firmware type and the
        ///     intValue has be initialized as model specialized workaround.
        /// </summary>
        public AmfProfileWrapperS19j()
        {
            // Only the firmware type is set here; IntValue keeps its default, so ProfileType reads
            // as whatever enum member equals zero until a deserializer or caller assigns it.
            FirmwareType = AmfType.AntminerS19j;
        }

        /// <summary>
        ///     Overloaded public constructor with additionally initializable
        ///     properties, this way the child class instances may be initialized
        ///     with basic data in the vein of singletons opposed to contexts.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <param name="profileQueryStringName">Name of the profile query string.</param>
        public AmfProfileWrapperS19j(AmfProfileTypeS19j profileType, string profileQueryStringName = null)
        {
            // Ready casted intValue assigned from outside.
            ProfileType = profileType;

            // Firmware type filled out, not to let singletons to stray
            // from single firmware type.
            FirmwareType = AmfType.AntminerS19j;

            // A null query string name is accepted and stored as is.
            ProfileQueryStringName = profileQueryStringName;
        }

        public override int[] FreqTable
        {
            // Empty because these profiles are chosen by hash rate and power rather than by a
            // frequency table; a new empty array is returned on every read.
            get { return new int[] {}; }
        }

        public override List<int> MiningProfileFreq
        {
            get { return new List<int>(); }
        }

        public override List<int> MiningProfileVolt
        {
            get { return new List<int>(); }
        }

        /// <summary>
        /// Three hash chains of 108 chips each, 324 chips in all for this model.
        /// </summary>
        public override int ChainCount
        {
            get { return 3; }
        }

        public override int ChipCount
        {
            get { return 108; }
        }

        public override bool ListProfilePower
        {
            // True so the power draw of each profile is shown next to its hash rate.
            get { return true; }
        }

        /// <summary>
        ///     Handles mapping of the intValue for DataContract.
        /// </summary>
        /// <value>
        ///     The type of the profile.
        /// </value>
        public AmfProfileTypeS19j ProfileType
        {
            // The cast is unchecked, so an IntValue with no matching enum member still yields an
            // enum value rather than failing.
            get { return (AmfProfileTypeS19j) IntValue; }
            set { IntValue = (int) value; }
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            var profileList = new List<AmfProfile>();
            // The Disabled entry comes first with all values zero, giving the list a "no profile"
            // choice.
            profileList.Add(CreateProfile(0, 0, 0,
                new AmfProfileWrapperS19j(AmfProfileTypeS19j.Disabled), null));
            // Hash rate in TH/s, then power in watts; 82 TH at 3050 W is about 37.2 W per TH.
            profileList.Add(CreateProfileS19(82, 3050
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH82)));
            profileList.Add(CreateProfileS19(86, 3250
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH86)));
            profileList.Add(CreateProfileS19(90, 3450
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH90)));
            profileList.Add(CreateProfileS19(94, 3650
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH94)));
            profileList.Add(CreateProfileS19(98, 3900
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH98)));
            profileList.Add(CreateProfileS19(103, 4100
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH103)));
            profileList.Add(CreateProfileS19(107, 4400
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH107)));
            profileList.Add(CreateProfileS19(111, 4700
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH111)));
            // Top profile: 114 TH at 4900 W is about 43.0 W per TH, so efficiency falls as the
            // target rises.
            profileList.Add(CreateProfileS19(114, 4900
                , new AmfProfileWrapperS19j(AmfProfileTypeS19j.TH114)));
            return profileList;
        }
    }
}
