/*
 * Sorts KnownHardware values into ASIC miner families using chains of equality tests and switch
 * statements, and maps AsicHardwareType values to localized display names and mining-software
 * names. The family predicates build on each other: IsAntminer folds in the Antminer 9/15/17/19/21
 * and L3/L7 checks, IsAvalon joins the generation checks 7 through 14, and IsInnosilicon includes
 * IsInnosiliconT. SupportChipTemperature joins these predicates with the status a miner reports.
 * The display-name dictionary is filled once, when the type is first used. GetAsicName, and
 * through it GetAsicSelectableForExternalMiner, read their names from that dictionary.
 */
namespace CaldeRia.Infrastructure.Components.Asic
{
    using CaldeRia.Infrastructure.Contracts.Miner;
    using CaldeRia.Infrastructure.Contracts.Status;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public static class AsicHelper
    {
        /// <summary>
        /// Built by the static initializer on first use of the class, so every localized name is
        /// read once, in the culture active at that moment. A later culture change does not update
        /// these strings. The collection initializer calls Add, so a duplicate key would throw
        /// during type initialization. The None entry joins two strings with a slash.
        /// </summary>
        private static Dictionary<AsicHardwareType, string> AsicNameDict = new Dictionary<AsicHardwareType, string>
        {
            { AsicHardwareType.None, Localization.Loc.GetString("STR_00116_BITMAIN") + "/" + Localization.DisplayStrings.Antminer },
            { AsicHardwareType.Auradine, Localization.DisplayStrings.AuradineTeraflux },
            { AsicHardwareType.Avalon10, Localization.DisplayStrings.Avalon10 },
            { AsicHardwareType.Bitfury, Localization.DisplayStrings.Bitfury },
            { AsicHardwareType.BraiinsOsPlus, Localization.DisplayStrings.BraiinsOs },
            { AsicHardwareType.DesiweMiner, Localization.DisplayStrings.DesiweMiner },
            { AsicHardwareType.EbangEbit, Localization.DisplayStrings.EbangEbit },
            { AsicHardwareType.EpicBlockchain, Localization.DisplayStrings.EpicBlockchain },
            { AsicHardwareType.Goldshell, Localization.DisplayStrings.Goldshell },
            { AsicHardwareType.GoldshellWeb, Localization.DisplayStrings.GoldshellWebApi },
            { AsicHardwareType.IceRiver, Localization.DisplayStrings.IceRiver },
            { AsicHardwareType.Innosilicon, Localization.DisplayStrings.Innosilicon },
            { AsicHardwareType.Jasminer, Localization.DisplayStrings.Jasminer },
            { AsicHardwareType.Luxor, Localization.DisplayStrings.LuxOs },
            { AsicHardwareType.Marathon, Localization.DisplayStrings.MarathonFw },
            { AsicHardwareType.Whatsminer, Localization.DisplayStrings.Whatsminer },
        };

        /// <summary>
        /// Antminer family minus the S3/S5/S7 models. Example: AntminerS9 passes IsAntminer and is
        /// not one of the three, so it returns true. AntminerS5 returns false. BosMiner counts as
        /// Antminer, so it returns true.
        /// </summary>
        public static bool IsAntminerNew(KnownHardware knownHardware)
        {
            return AsicHelper.IsAntminer(knownHardware) && !AsicHelper.IsAntominerVersionThree(knownHardware);
        }

        /// <summary>
        /// True only for S3, S5 and S7. It exists to carve these out of IsAntminer in
        /// IsAntminerNew.
        /// </summary>
        private static bool IsAntominerVersionThree(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerS3
               || knownHardware == KnownHardware.AntminerS5
               || knownHardware == KnownHardware.AntminerS7;
        }

        /// <summary>
        /// One long short-circuit OR that stops at the first match. Whole series are delegated to
        /// the IsAnt9/15/17/19/21, IsAntL3 and IsAntL7 helpers, so adding a model to one of those
        /// helpers also makes it an Antminer here. The BosMiner value is also counted as Antminer.
        /// </summary>
        public static bool IsAntminer(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerS3
                || knownHardware == KnownHardware.AntminerS5
                || knownHardware == KnownHardware.AntminerS7
                || IsAnt9(knownHardware)
                || knownHardware == KnownHardware.AntminerS11
                || IsAnt15(knownHardware) // Antminer S15/T15
                || IsAnt17(knownHardware) // Antminer S17Pro/T17
                || IsAnt19(knownHardware) // Antminer S19/S19j/S19jPro/T19/S19Pro/S19+/S19i
                || IsAnt21(knownHardware) // Antminer S21/T21/S21H
                || knownHardware == KnownHardware.AntminerR4
                || IsAntL3(knownHardware)
                || IsAntL7(knownHardware)
                || knownHardware == KnownHardware.AntminerD3
                || knownHardware == KnownHardware.AntminerD5
                || knownHardware == KnownHardware.AntminerD7
                || knownHardware == KnownHardware.AntminerD9
                || knownHardware == KnownHardware.AntminerA3
                || knownHardware == KnownHardware.AntminerV9
                || knownHardware == KnownHardware.AntminerX3
                || knownHardware == KnownHardware.AntminerB3
                || knownHardware == KnownHardware.AntminerB7
                || knownHardware == KnownHardware.AntminerZ9
                || knownHardware == KnownHardware.AntminerZ11
                || knownHardware == KnownHardware.AntminerZ11j
                || knownHardware == KnownHardware.AntminerZ11e
                || knownHardware == KnownHardware.AntminerZ15
                || knownHardware == KnownHardware.AntminerZ15Pro
                || knownHardware == KnownHardware.AntminerE3
                || knownHardware == KnownHardware.AntminerE7
                || knownHardware == KnownHardware.AntminerE9
                || knownHardware == KnownHardware.AntminerE9Pro
                || knownHardware == KnownHardware.AntminerDR3
                || knownHardware == KnownHardware.AntminerDR5
                || knownHardware == KnownHardware.AntminerR1LTC
                || knownHardware == KnownHardware.AntminerS3
                || knownHardware == KnownHardware.AntminerS5
                || knownHardware == KnownHardware.AntminerK5
                || knownHardware == KnownHardware.AntminerK7
                || knownHardware == KnownHardware.AntminerKA3
                || knownHardware == KnownHardware.AntminerHS3
                || knownHardware == KnownHardware.AntminerKS3
                || knownHardware == KnownHardware.BosMiner;
        }

        /// <summary>
        /// Broader than IsAntS9. It also covers the S9Dual and the T9/T9p models.
        /// </summary>
        public static bool IsAnt9(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerS9 ||
                   knownHardware == KnownHardware.AntminerS9Dual ||
                   knownHardware == KnownHardware.AntminerS9i ||
                   knownHardware == KnownHardware.AntminerS9j ||
                   knownHardware == KnownHardware.AntminerS9k ||
                   knownHardware == KnownHardware.AntminerS9se ||
                   knownHardware == KnownHardware.AntminerT9 ||
                   knownHardware == KnownHardware.AntminerT9p;
        }

        /// <summary>
        /// Subset of IsAnt9 without S9Dual, T9 and T9p. Example: AntminerT9 makes IsAnt9 true but
        /// this method false.
        /// </summary>
        public static bool IsAntS9(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerS9
               || knownHardware == KnownHardware.AntminerS9i
               || knownHardware == KnownHardware.AntminerS9j
               || knownHardware == KnownHardware.AntminerS9k
               || knownHardware == KnownHardware.AntminerS9se;
        }

        /// <summary>
        /// Only the two 15-series models. IsAnt15or17 and IsAntminer build on this.
        /// </summary>
        public static bool IsAnt15(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerS15
                || knownHardware == KnownHardware.AntminerT15;
        }

        /// <summary>
        /// All seven 17-series S and T variants. HasChipTemperatureInTemp3Field reaches these
        /// through IsAnt15or17.
        /// </summary>
        public static bool IsAnt17(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerS17
                || knownHardware == KnownHardware.AntminerS17Pro
                || knownHardware == KnownHardware.AntminerS17e
                || knownHardware == KnownHardware.AntminerS17p
                || knownHardware == KnownHardware.AntminerT17
                || knownHardware == KnownHardware.AntminerT17e
                || knownHardware == KnownHardware.AntminerT17p;
        }

        /// <summary>
        /// Every listed 19-series variant, including the numbered S19_88/S19_126 values. IsAntminer
        /// and IsAnt19Style both depend on this list.
        /// </summary>
        public static bool IsAnt19(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerS19
                || knownHardware == KnownHardware.AntminerS19Pro
                || knownHardware == KnownHardware.AntminerS19j
                || knownHardware == KnownHardware.AntminerS19jPro
                || knownHardware == KnownHardware.AntminerT19
                || knownHardware == KnownHardware.AntminerT19h
                || knownHardware == KnownHardware.AntminerS19plus
                || knownHardware == KnownHardware.AntminerS19i
                || knownHardware == KnownHardware.AntminerS19_88
                || knownHardware == KnownHardware.AntminerS19_126
                || knownHardware == KnownHardware.AntminerS19a
                || knownHardware == KnownHardware.AntminerS19ap
                || knownHardware == KnownHardware.AntminerS19jpa
                || knownHardware == KnownHardware.AntminerS19pa
                || knownHardware == KnownHardware.AntminerS19jpp
                || knownHardware == KnownHardware.AntminerS19xp
                || knownHardware == KnownHardware.AntminerS19h
                || knownHardware == KnownHardware.AntminerS19ph
                || knownHardware == KnownHardware.AntminerS19pph
                || knownHardware == KnownHardware.AntminerS19kp
                || knownHardware == KnownHardware.AntminerS19xph
                || knownHardware == KnownHardware.AntminerS19jplus;
        }

        /// <summary>
        /// Any value not matched by a case falls out of the switch to the false return.
        /// </summary>
        public static bool IsAnt21(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.AntminerS21:
                case KnownHardware.AntminerS21h:
                case KnownHardware.AntminerT21:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Groups the 19 and 21 series, L7, and a set of individual models (KA3, K7, D9, HS3, KS3,
        /// E9Pro, Z15Pro) under one flag. Example: AntminerKS3 returns true, while AntminerS17 and
        /// AntminerZ15 return false, even though both are Antminers.
        /// </summary>
        public static bool IsAnt19Style(KnownHardware knownHardware)
        {
            return AsicHelper.IsAnt19(knownHardware)
                || IsAnt21(knownHardware)
                || AsicHelper.IsAntL7(knownHardware)
                || knownHardware == KnownHardware.AntminerKA3
                || knownHardware == KnownHardware.AntminerK7
                || knownHardware == KnownHardware.AntminerD9
                || knownHardware == KnownHardware.AntminerHS3
                || knownHardware == KnownHardware.AntminerKS3
                || knownHardware == KnownHardware.AntminerE9Pro
                || knownHardware == KnownHardware.AntminerZ15Pro;
        }

        /// <summary>
        /// Union of the 15 and 17 series, used by HasChipTemperatureInTemp3Field.
        /// </summary>
        public static bool IsAnt15or17(KnownHardware knownHardware)
        {
            return IsAnt15(knownHardware) || IsAnt17(knownHardware);
        }

        /// <summary>
        /// Z11, Z11e, Z11j, Z15 and Z15Pro. Z15Pro is also in IsAnt19Style, but plain Z15 is not.
        /// </summary>
        public static bool IsAntZ11orZ15(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.AntminerZ11:
                case KnownHardware.AntminerZ11e:
                case KnownHardware.AntminerZ11j:
                case KnownHardware.AntminerZ15:
                case KnownHardware.AntminerZ15Pro:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// L3 plus its p and pp variants.
        /// </summary>
        public static bool IsAntL3(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerL3
                || knownHardware == KnownHardware.AntminerL3p
                || knownHardware == KnownHardware.AntminerL3pp;
        }

        /// <summary>
        /// A single model. IsAnt19Style, IsAntminer and IsAntL3orL7 call it.
        /// </summary>
        public static bool IsAntL7(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerL7;
        }

        /// <summary>
        /// Either L-series helper matching is enough.
        /// </summary>
        public static bool IsAntL3orL7(KnownHardware knownHardware)
        {
            return IsAntL3(knownHardware) || IsAntL7(knownHardware);
        }

        /// <summary>
        /// Generation-7 values. These count for IsAvalon but not for IsAvalonNew.
        /// </summary>
        public static bool IsAvalon7(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon7:
                case KnownHardware.Avalon741:
                case KnownHardware.Avalon761:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Generation-8 values, covered by IsAvalon only.
        /// </summary>
        public static bool IsAvalon8(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon8:
                case KnownHardware.Avalon821:
                case KnownHardware.Avalon831:
                case KnownHardware.Avalon841:
                case KnownHardware.Avalon850:
                case KnownHardware.Avalon851:
                case KnownHardware.Avalon852:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Generation-9 values, covered by IsAvalon only.
        /// </summary>
        public static bool IsAvalon9(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon9:
                case KnownHardware.Avalon910:
                case KnownHardware.Avalon911:
                case KnownHardware.Avalon920:
                case KnownHardware.Avalon921:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Union of every Avalon generation check from 7 through 14. SupportChipTemperature relies
        /// on it to treat any of these as supporting chip temperature.
        /// </summary>
        public static bool IsAvalon(KnownHardware knownHardware)
        {
            return IsAvalon7(knownHardware)
                || IsAvalon8(knownHardware)
                || IsAvalon9(knownHardware)
                || AsicHelper.IsAvalon10(knownHardware)
                || AsicHelper.IsAvalon11(knownHardware)
                || AsicHelper.IsAvalon12(knownHardware)
                || AsicHelper.IsAvalon13(knownHardware)
                || AsicHelper.IsAvalon14(knownHardware);
        }

        /// <summary>
        /// Generations 10 through 14 only. Example: Avalon841 passes IsAvalon8, so IsAvalon is true
        /// while this method returns false. Avalon1246 passes both.
        /// </summary>
        public static bool IsAvalonNew(KnownHardware knownHardware)
        {
            return AsicHelper.IsAvalon10(knownHardware) ||
                   AsicHelper.IsAvalon11(knownHardware) ||
                   AsicHelper.IsAvalon12(knownHardware) ||
                   AsicHelper.IsAvalon13(knownHardware) ||
                   AsicHelper.IsAvalon14(knownHardware);
        }

        /// <summary>
        /// The bare Avalon10 value and its numbered variants.
        /// </summary>
        public static bool IsAvalon10(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon10:
                case KnownHardware.Avalon1026:
                case KnownHardware.Avalon1041:
                case KnownHardware.Avalon1047:
                case KnownHardware.Avalon1066:
                case KnownHardware.Avalon1066Pro:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The bare Avalon11 value and its numbered variants.
        /// </summary>
        public static bool IsAvalon11(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon11:
                case KnownHardware.Avalon1126Pro:
                case KnownHardware.Avalon1146:
                case KnownHardware.Avalon1146Pro:
                case KnownHardware.Avalon1166:
                case KnownHardware.Avalon1166Pro:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only numbered variants are listed. There is no bare generation value in this switch.
        /// </summary>
        public static bool IsAvalon12(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon1246:
                case KnownHardware.Avalon1266:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Two numbered variants. Anything else returns false.
        /// </summary>
        public static bool IsAvalon13(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon1346:
                case KnownHardware.Avalon1366:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Two numbered variants. Anything else returns false.
        /// </summary>
        public static bool IsAvalon14(KnownHardware knownHardware)
        {
            switch (knownHardware)
            {
                case KnownHardware.Avalon1446:
                case KnownHardware.Avalon1466:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Every listed Innosilicon model, plus everything IsInnosiliconT accepts.
        /// </summary>
        public static bool IsInnosilicon(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.Innosilicon ||
                knownHardware == KnownHardware.InnosiliconA2 ||
                knownHardware == KnownHardware.InnosiliconA4 ||
                knownHardware == KnownHardware.InnosiliconA4Plus ||
                knownHardware == KnownHardware.InnosiliconA6 ||
                knownHardware == KnownHardware.InnosiliconA6Plus ||
                knownHardware == KnownHardware.InnosiliconA6orA8Plus ||
                knownHardware == KnownHardware.InnosiliconA8Plus ||
                knownHardware == KnownHardware.InnosiliconA9z ||
                knownHardware == KnownHardware.InnosiliconA10 ||
                knownHardware == KnownHardware.InnosiliconD9 ||
                AsicHelper.IsInnosiliconT(knownHardware);
        }

        /// <summary>
        /// The T-series subset, also pulled into IsInnosilicon.
        /// </summary>
        public static bool IsInnosiliconT(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.InnosiliconT2 ||
                knownHardware == KnownHardware.InnosiliconT2T ||
                knownHardware == KnownHardware.InnosiliconT2THF ||
                knownHardware == KnownHardware.InnosiliconT3;
        }

        /// <summary>
        /// The generic Whatsminer value plus the listed M-series models.
        /// </summary>
        public static bool IsWhatsminer(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.Whatsminer
                || knownHardware == KnownHardware.WhatsminerM20S
                || knownHardware == KnownHardware.WhatsminerM21
                || knownHardware == KnownHardware.WhatsminerM21S
                || knownHardware == KnownHardware.WhatsminerM30S
                || knownHardware == KnownHardware.WhatsminerM30Sp
                || knownHardware == KnownHardware.WhatsminerM30Spp
                || knownHardware == KnownHardware.WhatsminerM31S
                || knownHardware == KnownHardware.WhatsminerM31Sp
                || knownHardware == KnownHardware.WhatsminerM32
                || knownHardware == KnownHardware.WhatsminerM32S;
        }

        /// <summary>
        /// The four IBeLink values. No other method in this class uses it.
        /// </summary>
        public static bool IsIBeLink(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.IBeLinkBmS1
                || knownHardware == KnownHardware.IBeLinkBmK1p
                || knownHardware == KnownHardware.IBeLinkDM
                || knownHardware == KnownHardware.IBeLinkDSM;
        }

        /// <summary>
        /// Example: AntminerT9 returns true, and so does any 15- or 17-series model through
        /// IsAnt15or17. AntminerS9 and the 19 series return false.
        /// </summary>
        public static bool HasChipTemperatureInTemp3Field(KnownHardware knownHardware)
        {
            return knownHardware == KnownHardware.AntminerT9
                || knownHardware == KnownHardware.AntminerT9p
                || IsAnt15or17(knownHardware); // S15/T15 and S17/T17 hardware support T3 temperature reading
        }

        /// <summary>
        /// Only External miners can return true. Every other MinerType falls through to the false
        /// at the end without looking at any status.
        /// </summary>
        public static bool SupportChipTemperature(MinerBase miner)
        {
            bool isSupported = true;

            if (miner.Type == MinerType.External)
            {
                // A missing StatusUpdate, StatsStatus or KnownHardware chain falls back to the
                // enum default. The family checks below then decide on that value.
                var knownHw = miner?.StatusUpdate?.StatsStatus?.KnownHardware ?? default(KnownHardware);
                // Antminer and Avalon hardware are accepted on the family alone, before any
                // device-level flag is consulted.
                if (AsicHelper.IsAntminer(knownHw) || AsicHelper.IsAvalon(knownHw))
                {
                    return true;
                }

                // The null-conditional chain gives a nullable bool. Comparing it with isSupported
                // (true) turns a null chain into false. Example: an empty device list makes Exists
                // false, so the result is false. One device with SupportsChipTemperature set makes
                // it true.
                return miner?.StatusUpdate?.DeviceStatusList?.Exists(a => a.SupportsChipTemperature) == isSupported;
            }

            return false;
        }

        /// <summary>
        /// Accepts exactly two layouts, parsed with the invariant culture. DateTimeStyles.None
        /// allows no leading or trailing whitespace. Example: "2021-03-15" gives 15 March 2021.
        /// "0315143021" read as MMddHHmmyy gives month 03, day 15, 14:30, and two-digit year 21,
        /// which the calendar's two-digit-year rule resolves. A null or unmatched string returns
        /// false.
        /// </summary>
        public static bool TryParseAsicDate(string dateStr, out DateTime dateTime)
        {
            if (DateTime.TryParseExact(dateStr, new[] { "yyyy-MM-dd", "MMddHHmmyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime builtOn))
            {
                dateTime = builtOn;
                return true;
            }

            // The out value is set to DateTime.MinValue on failure, so callers must check the
            // return value rather than the date.
            dateTime = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// AsicHardwareType values without a dictionary entry come back as an empty string, not an
        /// exception.
        /// </summary>
        public static string GetAsicName(AsicHardwareType hardware)
        {
            if (AsicNameDict.TryGetValue(hardware, out string str))
                return str;

            return string.Empty;
        }

        /// <summary>
        /// Builds a new list on every call, so callers may modify it without affecting other
        /// callers. It holds 16 pairs in a fixed order, None first and the rest alphabetical. Each
        /// label comes from GetAsicName, so the labels carry the localized text fixed when the
        /// dictionary was initialized.
        /// </summary>
        public static List<Tuple<string, AsicHardwareType>> GetAsicSelectableForExternalMiner()
        {
            var asics = new List<Tuple<string, AsicHardwareType>>();

            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.None), AsicHardwareType.None));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Auradine), AsicHardwareType.Auradine));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Avalon10), AsicHardwareType.Avalon10));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Bitfury), AsicHardwareType.Bitfury));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.BraiinsOsPlus), AsicHardwareType.BraiinsOsPlus));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.DesiweMiner), AsicHardwareType.DesiweMiner));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.EbangEbit), AsicHardwareType.EbangEbit));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.EpicBlockchain), AsicHardwareType.EpicBlockchain));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Goldshell), AsicHardwareType.Goldshell));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.GoldshellWeb), AsicHardwareType.GoldshellWeb));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.IceRiver), AsicHardwareType.IceRiver));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Innosilicon), AsicHardwareType.Innosilicon));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Jasminer), AsicHardwareType.Jasminer));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Luxor), AsicHardwareType.Luxor));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Marathon), AsicHardwareType.Marathon));
            asics.Add(new Tuple<string, AsicHardwareType>(GetAsicName(AsicHardwareType.Whatsminer), AsicHardwareType.Whatsminer));

            return asics;
        }

        /// <summary>
        /// Replaces engineType only for ten hardware types. For any other type, such as None,
        /// Avalon10, DesiweMiner, Goldshell, Innosilicon or Whatsminer, the value passed in is
        /// returned unchanged, null included. Only GoldshellWeb maps to the Goldshell software
        /// name, and EpicBlockchain maps to PowerPool.
        /// </summary>
        public static string TranslateAsicHardwareToMiningSoftware(string engineType, AsicHardwareType asicHardware)
        {
            if (asicHardware == AsicHardwareType.Bitfury)
                engineType = SoftwareNames.BitfuryPopTemp;
            else if (asicHardware == AsicHardwareType.EbangEbit)
                engineType = SoftwareNames.EbangEbit;
            else if (asicHardware == AsicHardwareType.GoldshellWeb)
                engineType = SoftwareNames.Goldshell;
            else if (asicHardware == AsicHardwareType.Jasminer)
                engineType = SoftwareNames.Jasminer;
            else if (asicHardware == AsicHardwareType.EpicBlockchain)
                engineType = SoftwareNames.PowerPool;
            else if (asicHardware == AsicHardwareType.Auradine)
                engineType = SoftwareNames.Auradine;
            else if (asicHardware == AsicHardwareType.IceRiver)
                engineType = SoftwareNames.IceRiver;
            else if (asicHardware == AsicHardwareType.Marathon)
                engineType = SoftwareNames.Marathon;
            else if (asicHardware == AsicHardwareType.BraiinsOsPlus)
                engineType = SoftwareNames.BraiinsOsPlus;
            else if (asicHardware == AsicHardwareType.Luxor)
                engineType = SoftwareNames.LuxOs;
            // Reached by every branch, including the unmatched case that returns the caller's
            // engineType untouched.
            return engineType;
        }
    }
}
