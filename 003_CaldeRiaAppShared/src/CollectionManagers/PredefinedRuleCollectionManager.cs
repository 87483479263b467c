/*
 * Keeps configData's predefined rule list in step with the built-in rules. The constructor drops
 * stored rules of two profit-switching types and loads the rest. It then adds each built-in rule
 * that has no stored counterpart, or upgrades the one that does, and loads the list again. The
 * base class hands the edited list and highest ID back through UpdateOriginalList.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.Predefined;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class PredefinedRuleCollectionManager : CollectionManager<UserRule>, IPredefinedRuleCM
    {
        public PredefinedRuleCollectionManager()
            : base(nextIdentifier: configData.CollectionNextIdentifier.PredefinedRuleId)
        {
            // Both profit-switching rule types are removed before loading and none is re-added
            // below, so they never enter the collection.
            configData.PredefinedRuleList.RemoveAll(d => d is AwesomeProfitSwitchingRule);
            configData.PredefinedRuleList.RemoveAll(d => d is MultiEngineProfitSwitchingRule);

            InitCollection(items: configData.PredefinedRuleList);

            // AddOrUpdateRule writes straight into configData's list, which is why InitCollection
            // runs again once all eight rules are handled.
            this.AddOrUpdateRule(d: NotHashingRule.CreateNew());
            this.AddOrUpdateRule(d: AcceptProgressRule.CreateNew());
            this.AddOrUpdateRule(d: OfflineDetectionRule.CreateNew());
            this.AddOrUpdateRule(d: DeadDeviceDetectionRule.CreateNew());
            this.AddOrUpdateRule(d: DeviceTemperatureDetectionRule.CreateNew());
            this.AddOrUpdateRule(d: OverheatProtectionRule.CreateNew());
            this.AddOrUpdateRule(d: AsicPauseRule.CreateNew());
            this.AddOrUpdateRule(d: AsicResumeRule.CreateNew());

            InitCollection(items: configData.PredefinedRuleList);
        }

        private void AddOrUpdateRule<T>(T d) where T : UserRule
        {
            // A stored rule of type T counts as existing only if it has at least one trigger; one
            // with an empty TriggerList is ignored and a new rule is added beside it.
            var existingRule = configData.PredefinedRuleList.Find(d2 => d2 is T && d2.TriggerList.Count > 0);

            if (existingRule == null)
            {
                d.ID = this.GetNextID();
                configData.PredefinedRuleList.Add(item: d);
            }
            else
            {
                existingRule.UpgradeExistingPredefinedRule(d);
            }
        }

        #region Abstract overrides

        protected override void UpdateOriginalList(List<UserRule> originalList, int currentHighestId)
        {
            configData.PredefinedRuleList = originalList;
            configData.CollectionNextIdentifier.PredefinedRuleId = currentHighestId;
        }

        #endregion Abstract overrides
    }
}
