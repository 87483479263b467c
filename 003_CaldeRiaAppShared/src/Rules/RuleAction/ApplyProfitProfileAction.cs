/*
 * Defines the rule action that sets each triggered miner's profit profile, either to one fixed
 * profile (ProfileId plus ProfileType) or, with UseVariable, to a profile named in each miner's
 * RuleData under the variable Variable. A change of profile ID or type queues one MinerChanged
 * audit record, and the whole batch goes to IAuditManager at the end. Miners are changed in place,
 * and Execute returns true on every path.
 */
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using System;

namespace CaldeRia.App.Shared.Rules.RuleAction
{
    [Serializable]
    public class ApplyProfitProfileAction : RuleActionBase
    {
        public ApplyProfitProfileAction()
        {
        }

        public ApplyProfitProfileAction(ApplyProfitProfileAction copy)
            : base(copy)
        {
            ProfileId = copy.ProfileId;
            ProfileType = copy.ProfileType;
            UseVariable = copy.UseVariable;
            Variable = copy.Variable;
        }

        public int ProfileId { get; set; }

        /// <summary>
        /// ProfileId alone is not unique; the ID and type together identify the profile, as both
        /// the lookup and the change check use the pair.
        /// </summary>
        public ProfitProfileType ProfileType { get; set; }

        public bool UseVariable { get; set; }

        /// <summary>
        /// Name of a RuleData entry, written with or without square brackets; it is only read when
        /// UseVariable is true.
        /// </summary>
        public string Variable { get; set; }

        public override object Clone()
        {
            return (new ApplyProfitProfileAction(this));
        }

        public override string GetDescription()
        {
            // In variable mode the description shows the raw Variable text in brackets; otherwise
            // the name is resolved from the current ID and type.
            string description = UseVariable ? (Loc.GetString(LStrings.Variable) + " [" + Variable + "]") : ObjectContainer.Get<IProfitProfileCM>().GetProfitProfileNameCurrentWorking(ProfileId, ProfileType);


            return Loc.GetStringColonSpace(LStrings.ChangeProfitProfile) + description;
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, Infrastructure.Contracts.Audit.AuditUser auditUser)
        {
            IProfitProfile profile = null;

            if (!UseVariable)
            {
                // In fixed mode the profile is resolved once for all miners; a null result skips
                // the whole block below.
                profile = ObjectContainer.Get<IProfitProfileCM>().GetGenericProfile(ProfileId, ProfileType);
            }

            if (profile != null || UseVariable)
            {

                var auditManager = ObjectContainer.Get<CaldeRia.App.Shared.Audit.IAuditManager>();
                var auditList = new System.Collections.Generic.List<CaldeRia.ResourceAccess.Data.Audit.AuditDataRecord>();

                string variableName = null;
                var allProfiles = new System.Collections.Generic.List<ProfitProfile>();
                var allGroups = new System.Collections.Generic.List<ProfitGroup>();
                if (UseVariable)
                {
                    if (!string.IsNullOrEmpty(Variable))
                    {
                        // Trim runs before the bracket removal, so "[Night]" becomes "Night", but
                        // spaces inside the brackets stay, as " [ a ] " turns into " a ".
                        variableName = Variable.Trim().Replace("[", string.Empty).Replace("]", string.Empty);
                    }
                    // An empty or bracket-only variable name makes the action a no-op that still
                    // succeeds, and no audit call is made.
                    if (string.IsNullOrEmpty(variableName))
                    {
                        return (true);
                    }

                    // Copies of all profiles and groups are taken once per run, not once per
                    // miner.
                    allProfiles = ObjectContainer.Get<IProfitProfileCM>().GetAllCopy();
                    allGroups = ObjectContainer.Get<IProfitGroupCM>().GetAllCopy();
                }

                foreach (var miner in inputList.ToMinerList())
                {
                    if (UseVariable)
                    {
                        string currentProfileName = miner.RuleData.GetValue(variableName, null);
                        if (!string.IsNullOrEmpty(currentProfileName))
                        {
                            // The name is matched to Description without regard to case; profiles
                            // are searched before groups, so a group with the same name as a
                            // profile is never picked.
                            profile = allProfiles.Find(p => currentProfileName.Equals(p.Description, StringComparison.OrdinalIgnoreCase));
                            if (profile == null)
                            {
                                profile = allGroups.Find(p => currentProfileName.Equals(p.Description, StringComparison.OrdinalIgnoreCase));
                            }

                            // A miner whose variable is empty or names nothing known keeps its
                            // current profile and gets no audit record.
                            if (profile != null)
                            {
                                // The audit record is written only when the ID or the type
                                // changes, but the assignment below runs either way.
                                if (miner.ProfitProfileId != profile.ID || miner.ProfitProfileType != profile.Type)
                                {
                                    auditList.Add(new ResourceAccess.Data.Audit.AuditDataRecord(new ResourceAccess.Data.Audit.AuditRecord(AuditCategory.Miner, AuditAction.MinerChanged, miner.ID, profile.GetDescription()), auditUser));
                                }
                                miner.ProfitProfileId = profile.ID;
                                miner.ProfitProfileType = profile.Type;
                            }
                        }

                    }
                    else
                    {
                        if (miner.ProfitProfileId != ProfileId || miner.ProfitProfileType != ProfileType)
                        {
                            // In fixed mode profile is non-null here because of the outer check,
                            // so its description labels the change.
                            auditList.Add(new ResourceAccess.Data.Audit.AuditDataRecord(new ResourceAccess.Data.Audit.AuditRecord(AuditCategory.Miner, AuditAction.MinerChanged, miner.ID, profile.GetDescription()), auditUser));
                        }
                        miner.ProfitProfileId = ProfileId;
                        miner.ProfitProfileType = ProfileType;
                    }

                }

                // One AddAudit call per run with every queued record; the list may be empty when
                // no miner changed.
                auditManager.AddAudit(auditList);
            }

            return (true);
        }
    }
}
