/*
 * Triggers either all input miners or none, depending on whether the curtail rule with id
 * CurtailRuleId is currently in TriggerOnState. The state comes from the CpowerManager singleton.
 * Each Check looks the rule up again in a copy of all curtail rules, and an unknown id gives an
 * empty list. The default state to watch is Active.
 */
using System;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.CurtailRules.Providers.Cpower;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class CurtailStateTrigger : RuleTriggerBase
    {
        public CurtailStateTrigger()
        {
            TriggerOnState = CurtailState.Active;
        }

        #region get/set

        public CurtailState TriggerOnState { get; set; }

        public int CurtailRuleId { get; set; }

        #endregion

        #region RuleTriggerBase Members

        public override string GetDescription()
        {
            // Any state other than Active is described as lost.
            string state = TriggerOnState == CurtailState.Active
                ? Loc.GetString("StateActive")
                : Loc.GetString("StateLost");

            string retVal =
                Loc.GetString("StateCurtailEvent") + ", " +
                Loc.GetStringColonSpace("State") + state;

            return retVal;
        }


        public override object Clone()
        {
            return new CurtailStateTrigger
            {
                TriggerOnState = TriggerOnState,
                CurtailRuleId = CurtailRuleId
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            bool retVal = false;
            var rule = ObjectContainer.Get<ICurtailRuleCM>().GetAllCopy().Find(item => item.ID == CurtailRuleId);
            if (rule != null)
            {
                retVal = Singleton<CpowerManager>.Instance.GetState(rule) == TriggerOnState;
            }

            // On a match the same input list is returned, without adding messages.
            return retVal ? inputList : TriggeredMiner.CreateEmptyList();
        }

        #endregion
    }
}
