/*
 * Translates audit enum values into display labels. Every label is fetched from Loc once and kept
 * in a static readonly field. The three lookup methods then pick the matching cached string
 * through a switch on AuditCategory, AuditSource or AuditAction. Two public fields supply
 * ready-made fragments for code that builds audit text: a marker for removed entries and a rule
 * label. Apart from these cached strings the class holds no state, so its methods need no
 * particular call order.
 */
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Localization;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Audit
{
	public static class LocAudit
    {
        /// <summary>
        /// Static field initializers run once, in textual order, when the class is first used. Each
        /// Loc.GetString call happens at that point, and its result is reused for the life of the
        /// process, so a later change in what Loc returns for a key does not reach these fields.
        /// This field serves the Unknown case of both GetCategory and GetSource.
        /// </summary>
        static readonly string unkownString = Loc.GetString("CA_Unknown");
        static readonly string settingsString = Loc.GetString("CA_Settings");
        static readonly string poolsString = Loc.GetString("CA_Pools");
        static readonly string licenseString = Loc.GetString("CA_License");
        static readonly string systemString = Loc.GetString("CA_System");
        static readonly string towerString = Loc.GetString("CA_Tower");
        static readonly string assistantString = Loc.GetString("CA_Assistant");
        static readonly string autoTunerString = Loc.GetString("CA_AutoTuner");
        /// <summary>
        /// Holds the plain AE_Rule text used by GetSource; the public RuleString below reads the
        /// same key through Loc.GetStringColonSpace instead.
        /// </summary>
        static readonly string ruleString2 = Loc.GetString("AE_Rule");
        static readonly string valueString = Loc.GetString("AE_Value");
        static readonly string setVersionString = Loc.GetString("AE_SetVersion");
        static readonly string startRunString = Loc.GetString("AE_StartRun");
        static readonly string endRunString = Loc.GetString("AE_EndRun");
        static readonly string addString = Loc.GetString("AE_Add");
        static readonly string reviveString = Loc.GetString("AE_Revive");
        static readonly string changeGroupString = Loc.GetString("AE_ChangeGroup");
        static readonly string switchAlgorithmString = Loc.GetString("AE_SwitchAlgorithm");
        static readonly string removeString = Loc.GetString("AE_Remove");
        static readonly string setString = Loc.GetString("AE_Set");
        static readonly string appendString = Loc.GetString("AE_Append");
        static readonly string deleteString = Loc.GetString("AE_Delete");
        static readonly string releaseString = Loc.GetString("AE_Release");
        static readonly string renewString = Loc.GetString("AE_Renew");
        static readonly string resetString = Loc.GetString("AE_Reset");
        static readonly string clearString = Loc.GetString("AE_Clear");
        static readonly string newTagString = Loc.GetString("AE_NewTag");
        static readonly string joinString = Loc.GetString("AE_Join");
        static readonly string subscribeString = Loc.GetString("AE_Subscribe");
        static readonly string renameString = Loc.GetString("AE_Rename");
        static readonly string reportString = Loc.GetString("AE_Report");
        static readonly string enableString = Loc.GetString("AE_Enable");
        static readonly string disableString = Loc.GetString("AE_Disable");
        static readonly string startString = Loc.GetString("AE_Start");
        static readonly string stopString = Loc.GetString("AE_Stop");
        static readonly string restartString = Loc.GetString("AE_Restart");
        static readonly string updateString = Loc.GetString("AE_Update");
        static readonly string importString = Loc.GetString("AE_Import");
        static readonly string exportString = Loc.GetString("AE_Export");
        static readonly string approveString = Loc.GetString("AE_Approve");
        static readonly string leaveString = Loc.GetString("AE_Leave");
        static readonly string rejectString = Loc.GetString("AE_Reject");
        static readonly string loginString = Loc.GetString("AE_Login");
        static readonly string logoutString = Loc.GetString("AE_Logout");
        static readonly string unsubscribeString = Loc.GetString("AE_Unsubscribe");
        /// <summary>
        /// The two request labels have no key of their own. AE_Request and the second key are
        /// looked up separately and joined with a spaced hyphen, so if they yield "Request" and
        /// "Join" the result is "Request - Join".
        /// </summary>
        static readonly string requestJoinString = Loc.GetString("AE_Request") + " - " + Loc.GetString("AE_Join");
        static readonly string requestLeaveString = Loc.GetString("AE_Request") + " - " + Loc.GetString("AE_Leave");
        static readonly string upgradeString = Loc.GetString("AE_Upgrade");
        static readonly string downgradeString = Loc.GetString("AE_Downgrade");
        /// <summary>
        /// The AE_Removed text is wrapped in sub tags and then passed through
        /// MarkupHelper.MakeGray, so callers receive markup rather than plain text.
        /// </summary>
        public static readonly string RemovedString = MarkupHelper.MakeGray("<sub>" + Loc.GetString("AE_Removed") + "</sub>");
        /// <summary>
        /// Public counterpart of ruleString2 for the same AE_Rule key, but built with
        /// Loc.GetStringColonSpace rather than Loc.GetString.
        /// </summary>
        public static readonly string RuleString = Loc.GetStringColonSpace("AE_Rule");
        /// <summary>
        /// Maps each of the eight listed categories to its cached label; no lookup into Loc happens
        /// here, only the selection of a field filled during type initialization.
        /// </summary>
        public static string GetCategory(AuditCategory category)
        {
            switch (category)
            {
                case AuditCategory.Unknown:
                    return unkownString;
                case AuditCategory.Settings:
                    return settingsString;
                case AuditCategory.Pools:
                    return poolsString;
                case AuditCategory.License:
                    return licenseString;
                case AuditCategory.System:
                    return systemString;
                case AuditCategory.Tower:
                    return towerString;
                case AuditCategory.Assistant:
                    return assistantString;
                case AuditCategory.AutoTuner:
                    return autoTunerString;
                default:
                    return "TODO";
            }
        }

        /// <summary>
        /// Shares unkownString with GetCategory, so the Unknown source and the Unknown category
        /// render identically. Rule maps to ruleString2, the plain AE_Rule text, not to the public
        /// RuleString.
        /// </summary>
        public static string GetSource(AuditSource source)
        {
            switch (source)
            {
                case AuditSource.Unknown:
                    return unkownString;
                case AuditSource.Rule:
                    return ruleString2;
                case AuditSource.Value:
                    return valueString;
                case AuditSource.SetVersion:
                    return setVersionString;
                case AuditSource.StartRun:
                    return startRunString;
                case AuditSource.EndRun:
                    return endRunString;
                default:
                    return "TODO";
            }
        }

        /// <summary>
        /// Covers thirty-five actions, each returning its own cached field; RequestJoin and
        /// RequestLeave are the only cases whose text is composed from two keys rather than one.
        /// </summary>
        public static string GetAction(AuditAction action)
        {
            switch (action)
            {
                case AuditAction.Add:
                    return addString;
                case AuditAction.Revive:
                    return reviveString;
                case AuditAction.ChangeGroup:
                    return changeGroupString;
                case AuditAction.SwitchAlgorithm:
                    return switchAlgorithmString;
                case AuditAction.Remove:
                    return removeString;
                case AuditAction.Set:
                    return setString;
                case AuditAction.Append:
                    return appendString;
                case AuditAction.Delete:
                    return deleteString;
                case AuditAction.Release:
                    return releaseString;
                case AuditAction.Renew:
                    return renewString;
                case AuditAction.Reset:
                    return resetString;
                case AuditAction.Clear:
                    return clearString;
                case AuditAction.NewTag:
                    return newTagString;
                case AuditAction.Join:
                    return joinString;
                case AuditAction.Subscribe:
                    return subscribeString;
                case AuditAction.Rename:
                    return renameString;
                case AuditAction.Report:
                    return reportString;
                case AuditAction.Enable:
                    return enableString;
                case AuditAction.Disable:
                    return disableString;
                case AuditAction.Start:
                    return startString;
                case AuditAction.Stop:
                    return stopString;
                case AuditAction.Restart:
                    return restartString;
                case AuditAction.Update:
                    return updateString;
                case AuditAction.Import:
                    return importString;
                case AuditAction.Export:
                    return exportString;
                case AuditAction.Approve:
                    return approveString;
                case AuditAction.Leave:
                    return leaveString;
                case AuditAction.Reject:
                    return rejectString;
                case AuditAction.Login:
                    return loginString;
                case AuditAction.Logout:
                    return logoutString;
                case AuditAction.Unsubscribe:
                    return unsubscribeString;
                // The request cases reuse the AE_Join and AE_Leave keys already read for Join and
                // Leave, so a translation change to either key alters both the plain label and the
                // request label.
                case AuditAction.RequestJoin:
                    return requestJoinString;
                case AuditAction.RequestLeave:
                    return requestLeaveString;
                case AuditAction.Upgrade:
                    return upgradeString;
                case AuditAction.Downgrade:
                    return downgradeString;
                default:
                    return "TODO";
            }
        }

        /// <summary>
        /// Returns true for AuditAction.Remove alone; every other action, including Delete, Clear
        /// and Unsubscribe, yields false.
        /// </summary>
        public static bool IsActionAbsolete(AuditAction action)
        {
            if (action == AuditAction.Remove)
                return true;

            return false;
        }
    }
}
