/*
 * Keeps the persisted predefined rule list current each time this manager is built. Two rule types
 * are dropped from the list and it is sorted. Five default rules are then merged in by type, and
 * the list is sorted again so any newly appended rules take their place in the order.
 */
using CaldeRia.Components.Intelligence;
using CaldeRia.Components.Intelligence.Predefined;
using CaldeRia.Entities.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.Components.CollectionManagers
{
    sealed class PredefinedRuleCollectionManager : CollectionManager<UserRule>
    {
        public PredefinedRuleCollectionManager() : base(1)
        {
            //Remove incompatible predefined types
            PersistentConfig<ConfigData>.Data.PredefinedRuleList.RemoveAll(r => r is AwesomeProfitSwitchingRule);
            PersistentConfig<ConfigData>.Data.PredefinedRuleList.RemoveAll(r => r is MultiEngineProfitSwitchingRule);

            ApplyDefaultSortOrder(PersistentConfig<ConfigData>.Data.PredefinedRuleList);
            
            Add<AcceptProgressRule>(AcceptProgressRule.CreateDefault());
            Add<OfflineDetectionRule>(OfflineDetectionRule.CreateDefault());
            Add<DeadDeviceDetectionRule>(DeadDeviceDetectionRule.CreateDefault());
            Add<DeviceTemperatureDetectionRule>(DeviceTemperatureDetectionRule.CreateDefault());
            Add<OverheatProtectionRule>(OverheatProtectionRule.CreateDefault());

            ApplyDefaultSortOrder(PersistentConfig<ConfigData>.Data.PredefinedRuleList);
        }

        /// <summary>
        /// Finds an existing rule only if it is of type T and its TriggerList is non-empty. If one
        /// is found, it is upgraded from the fresh default. Otherwise the default gets the next
        /// free ID and is appended. A stored rule of type T with no triggers is not matched, so a
        /// new default of that type is added alongside it.
        /// </summary>
        private void Add<T>(T rule) where T : UserRule
        {
            var predefinedRule = PersistentConfig<ConfigData>.Data.PredefinedRuleList.Find(r => r is T && r.TriggerList.Count > 0);

            if (predefinedRule == null)
            {
                rule.ID = GetNextAvailableId();
                PersistentConfig<ConfigData>.Data.PredefinedRuleList.Add(rule);
            }
            else predefinedRule.UpgradeExistingPredefinedRule(rule);
        }
    }
}
