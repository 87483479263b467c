/*
 * Narrows a list of triggered miners to the ASIC miners whose current firmware status reports a
 * profile of the configured firmware type and profile id. Check returns an empty list while the
 * application context reports a recent start. Otherwise it walks the input and copies each
 * matching entry into a new list. GetDescription turns the same firmware type and profile id into
 * a localized label, and Clone copies the three settings into a new trigger.
 */
using System;
using CaldeRia.App.Shared.Application;
using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using AmfProfileTypes = CaldeRia.App.Shared.Asic.AmfProfileTypes;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class AmfTrigger : RuleTriggerBase
    {
        public AmfTrigger()
        {
        }

        #region get/set

        public bool CheckMiningProfile { get; set; }

        public AmfType FirmwareType { get; set; }

        public int ProfileId { get; set; }

        #endregion

        #region RuleTriggerBase Members

        public override string GetDescription()
        {
            var amfAsics = new AmfAsics();
            // A profile wrapper is built from the configured firmware type and profile id, with
            // null as the third argument, so that AmfProfileTypes can render its display name.
            return Loc.GetStringColonSpace("AmfProfile") + AmfProfileTypes.GetDisplayName(amfAsics.CreateProfileWrapper(FirmwareType, ProfileId, null));
        }


        public override object Clone()
        {
            return new AmfTrigger
            {
                CheckMiningProfile = CheckMiningProfile,
                FirmwareType = FirmwareType,
                ProfileId = ProfileId,
            };
        }

        /// <summary>
        /// Builds a new list and leaves inputList as it is. A miner passes only if every check
        /// below succeeds, so an empty input yields an empty result.
        /// </summary>
        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var retVal = new TriggeredMinerList();

            var applContext = ObjectContainer.Get<IApplContext>();
            if (applContext.RecentlyStarted())
            {
                //application just started
                return retVal;
            }

            foreach (var triggeredMiner in inputList)
            {
                var miner = triggeredMiner.Miner;

                if (miner.Type != MinerType.Asic)
                {
                    continue;
                }
                // Null-conditional access skips miners that lack a status update, a firmware
                // status or a profile wrapper.
                var profileWrapper = miner.StatusUpdate?.FirmwareStatus?.ProfileWrapper;
                if (profileWrapper == null)
                {
                    continue;
                }
                if (profileWrapper.FirmwareType != FirmwareType)
                {
                    continue;
                }
                // The wrapper's IntValue must equal ProfileId. For example, a miner of the right
                // firmware type on profile 3 passes only when ProfileId is 3.
                var profileId = profileWrapper.IntValue;

                if (profileId != ProfileId)
                {
                    continue;
                }

                retVal.Add(triggeredMiner);
            }

            return retVal;
        }

        #endregion
    }
}
