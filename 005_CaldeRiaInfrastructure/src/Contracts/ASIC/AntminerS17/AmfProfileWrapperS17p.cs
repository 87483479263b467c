/*
 * Holds the AntminerS17p profile set: one chosen profile per instance, fixed chain and chip
 * counts, empty frequency and voltage tables, and a list of selectable profiles. The chosen
 * profile is kept in the base class's IntValue and read back as an AmfProfileTypeS17p.
 * GetMiningProfileList builds a new wrapper for each entry, so every listed profile carries its
 * own enum value and query string name. The list never reads the state of the instance it is
 * called on.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.ASIC.AntminerS17
{
    using System = global::System;
    [DataContract]
    [ProtoBuf.ProtoContract(Name = @"AmfProfileWrapperS17p"), System.Serializable]
    public class AmfProfileWrapperS17p : AmfProfileWrapper
    {
        /// <summary>
        /// Sets only the firmware type. No profile is chosen here, so ProfileType reads whatever
        /// IntValue the base class starts with.
        /// </summary>
        public AmfProfileWrapperS17p()
        {
            FirmwareType = AmfType.AntminerS17p;
        }

        /// <summary>
        /// ProfileType is written before FirmwareType. When no name is given,
        /// ProfileQueryStringName is left null.
        /// </summary>
        public AmfProfileWrapperS17p(AmfProfileTypeS17p profileType, string profileQueryStringName = null)
        {
            ProfileType = profileType;
            FirmwareType = AmfType.AntminerS17p;
            ProfileQueryStringName = profileQueryStringName;
        }

        /// <summary>
        /// Each read returns a new empty array, so this model supplies no frequency table. Writing
        /// into the returned array changes nothing here.
        /// </summary>
        public override int[] FreqTable => new int[0];

        /// <summary>
        /// Like FreqTable, each read returns a fresh empty list, so a caller that adds to it never
        /// affects later reads.
        /// </summary>
        public override List<int> MiningProfileFreq => new List<int>();

        public override List<int> MiningProfileVolt => new List<int>();
        /// <summary>
        /// These values are constants for every instance, whatever profile is chosen.
        /// </summary>
        public override int ChainCount => 3;
        public override int ChipCount => 195;
        public override bool ListProfilePower => true;

        /// <summary>
        /// The casts run both ways with no range check. An IntValue outside the enum still reads
        /// back, as an undefined AmfProfileTypeS17p.
        /// </summary>
        public AmfProfileTypeS17p ProfileType
        {
            get => (AmfProfileTypeS17p)IntValue;
            set => IntValue = (int)value;
        }

        public override List<AmfProfile> GetMiningProfileList()
        {
            // Disabled sits at index 0 with all three numbers zero. The 16 entries after it, 17 in
            // all, rise in both the first and third arguments, from 52 and 1700 up to 95 and 4150.
            // The second argument is 0 in every call. Each first argument matches the leading
            // digits of its enum name, for example 52 with TH520 and 95 with TH950.
            var profilesList = new List<AmfProfile>();

            var profile = CreateProfile(0, 0, 0, new AmfProfileWrapperS17p(AmfProfileTypeS17p.Disabled));
            profilesList.Add(profile);
            profile = CreateProfile(52, 0, 1700, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH520, "\u07f7\ud423\udb11\u02cc"));
            profilesList.Add(profile);
            // This entry is one of seven that pass the same extra string as a fourth argument to
            // CreateProfile; the other entries omit it. Each wrapper's own query string name is
            // distinct.
            profile = CreateProfile(55, 0, 1800, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH550, "\u07f7\ud423\udc06\u2424"), "\u07f7\ud014\u40ce\u02cc");
            profilesList.Add(profile);
            profile = CreateProfile(58, 0, 2050, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH580, "\u07f7\ud423\udc14\uca74"));
            profilesList.Add(profile);
            profile = CreateProfile(60, 0, 2100, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH600, "\u07f7\ud423\udc53\ucffc"), "\u07f7\ud014\u40ce\u02cc");
            profilesList.Add(profile);
            profile = CreateProfile(62, 0, 2200, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH620, "\u07f7\ud423\udbda\ud3a0"), "\u07f7\ud014\u40ce\u02cc");
            profilesList.Add(profile);
            profile = CreateProfile(65, 0, 2370, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH650, "\u07f7\ud423\udbd1\uceec"));
            profilesList.Add(profile);
            profile = CreateProfile(68, 0, 2500, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH680, "\u07f7\ud423\udbfc\ud6dc"), "\u07f7\ud014\u40ce\u02cc");
            profilesList.Add(profile);
            profile = CreateProfile(71, 0, 2700, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH710, "\u07f7\ud423\udc17\u0334"));
            profilesList.Add(profile);
            profile = CreateProfile(74, 0, 2800, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH740, "\u07f7\ud423\udc0c\u31a4"), "\u07f7\ud014\u40ce\u02cc");
            profilesList.Add(profile);
            profile = CreateProfile(78, 0, 3100, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH780, "\u07f7\ud423\udc37\uc154"));
            profilesList.Add(profile);
            profile = CreateProfile(80, 0, 3150, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH800, "\u07f7\ud423\udcb8\u0154"), "\u07f7\ud014\u40ce\u02cc");
            profilesList.Add(profile);
            profile = CreateProfile(84, 0, 3500, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH840, "\u07f7\ud423\udcb2\u3fcc"));
            profilesList.Add(profile);
            profile = CreateProfile(88, 0, 3650, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH880, "\u07f7\ud423\udcc9\uc424"), "\u07f7\ud014\u40ce\u02cc");
            profilesList.Add(profile);
            profile = CreateProfile(91, 0, 3900, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH910, "\u07f7\ud423\udd03\u21bc"));
            profilesList.Add(profile);
            profile = CreateProfile(93, 0, 4050, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH930, "\u07f7\ud423\udcfc\u2423"));
            profilesList.Add(profile);
            profile = CreateProfile(95, 0, 4150, new AmfProfileWrapperS17p(AmfProfileTypeS17p.TH950, "\u07f7\ud423\udd1d\u22b9"));
            profilesList.Add(profile);

            // A new list is built on every call, so a caller may reorder or trim it without
            // affecting other callers.
            return profilesList;
        }
    }
}
