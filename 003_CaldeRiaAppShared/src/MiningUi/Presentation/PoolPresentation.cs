/*
 * Formats one pool's live state into display text and small info models for a mining UI. Each
 * instance is built from the pool definition, its runtime status and, optionally, the owning
 * miner, all held read-only. Every Get method reads them afresh, with no caching. GetDescription
 * combines GetName and GetAdditionalDescription into one header line, while GetStatus, GetPriority
 * and GetProgress map the status into view models that carry a CombinedDisplay string. Labels come
 * from localized resources, so the exact text depends on the current language.
 */
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Localization;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
    public class PoolPresentation
    {
        private readonly SinglePool pool;
        private readonly PoolStatus poolStatus;
        private readonly MinerBase miner;
        private readonly bool isMultiplePoolsMatch;

        /// <summary>
        /// miner may be null; only GetPriority reads it, and it checks for null first.
        /// </summary>
        public PoolPresentation(SinglePool pool, PoolStatus poolStatus, MinerBase miner, bool isMultiplePoolsMatch = false)
        {
            this.pool = pool;
            this.poolStatus = poolStatus;
            this.miner = miner;
            this.isMultiplePoolsMatch = isMultiplePoolsMatch;
        }

        public string GetName()
        {
            // Auto pools get a worker-based prefix built from the status user, and their
            // description is requested with the second flag false. Other pools get no prefix and
            // pass true.
            string prefix = "";
            if (this.pool.IsAutoPool) 
                prefix = this.pool.GetWorkerNameAsPrefix(poolStatus.User);

            return prefix + this.pool.GetDescription(false, !this.pool.IsAutoPool, false);
        }

        public string GetDescription()
        {
            // Only non-auto pools repeat GetName after the runtime id; for auto pools the URL is
            // instead shown in bold by GetAdditionalDescription.
            string extra = this.pool.IsAutoPool ? "" : ": " + this.GetName();
            return MarkupHelper.MakeBold(LocStr.Pool + " #" + this.poolStatus.RuntimeId + extra) + (this.isMultiplePoolsMatch ? " - " + LocStr.MultiplePoolsMatching + " ()" : "") + " - " + this.GetAdditionalDescription().CombinedDisplay;
        }

        public AdditionalInfoModel GetAdditionalDescription()
        {
            // The port suffix is passed through MakeTextShorterWithDots with a limit of 40 and
            // then appended after the host. DisplayUrl and CombinedDisplay therefore show the same
            // host-plus-suffix text.
            string pre = StringHelper.MakeTextShorterWithDots(MiningFormat.GetDisplayUrlPortSuffix(this.poolStatus.Url), 40, true);
            AdditionalInfoModel addInfo = new AdditionalInfoModel();
            string url = MiningFormat.GetDisplayUrlWithoutPort(this.poolStatus.Url);
            addInfo.DisplayUrl = url + pre;
            addInfo.Worker = this.poolStatus.User;
            addInfo.CombinedDisplay = (this.pool.IsAutoPool ? MarkupHelper.MakeBold(url) : url) + pre + " - " + LocStr.Worker + ": " + this.poolStatus.User;
            return addInfo;
        }

        public StatusInfoModel GetStatus()
        {
            var res = new StatusInfoModel();
            var status = new MarkupItem();
            status.Bold = true;
            // Four pool states map to a text, a colour and a model state. Any other state leaves
            // PlainText null and res.State at its default, and a null PlainText also suppresses
            // the ASICBoost suffix below.
            if (this.poolStatus.State == PoolState.Active)
            {
                status.PlainText = Loc.GetStringDots(nameof(LocStr.Mining));
                status.Color = "green";
                res.State = MinerStateModel.Mining;
            }
            else if (this.poolStatus.State == PoolState.LESEnabled)
            {
                status.PlainText = LocStr.Enabled;
                status.Color = "orange";
                res.State = MinerStateModel.Paused;
            }
            else if (this.poolStatus.State == PoolState.LESDisabled)
            {
                status.PlainText = LocStr.Disabled;
                status.Color = "red";
                res.State = MinerStateModel.Idle;
            }
            else if (this.poolStatus.State == PoolState.Failed)
            {
                status.PlainText = LocStr.Dead;
                status.Color = "green";
                res.State = MinerStateModel.DeadDevice;
            }
            res.CombinedDisplay = status.GetFormatted();
            if (status.PlainText != null && this.poolStatus.AsicBoost)
            {
                res.CombinedDisplay += " - " + Loc.GetString(nameof(LocStr.ASICBooster));
                res.StateExtra = MinerStateExtraModel.AsicBoost;
            }
            res.StatusDisplay = status.PlainText;
            return res;
        }

        public PriorityInfoModel GetPriority()
        {
            var res = new PriorityInfoModel { Priority = this.poolStatus.Priority, Quota = this.poolStatus.Quota };
            var extraQuota = string.Empty;
            // Quota is always stored on the model but appears in the text only for classic miners;
            // with no miner the text shows the priority alone. For example, a classic miner with
            // priority 0 and quota 1 gives the localized form of "Priority: 0 - Quota: 1".
            if (this.miner != null && this.miner.IsClassic)
            {
                extraQuota = " - " + LocStr.Quota + ": " + this.poolStatus.Quota;
            }

            res.CombinedDisplay = LocStr.Priority + ": " + this.poolStatus.Priority + extraQuota;
            return res;
        }

        public ProgressInfoModel GetProgress()
        {
            var res = new ProgressInfoModel { Line1 = this.poolStatus.Accepted.ToString(), Line2 = this.poolStatus.Rejected.ToString(), Line3 = this.poolStatus.Diff, AcceptedValue = this.poolStatus.Accepted, RejectedValue = this.poolStatus.Rejected };
            // The difficulty clause is added only when Diff is non-empty. Accepted and Rejected
            // are kept both as strings in Line1 and Line2 and as raw values.
            res.CombinedDisplay = LocStr.AcceptedCS + this.poolStatus.Accepted + " - " + LocStr.RejectedCS + this.poolStatus.Rejected + " - " + (!string.IsNullOrEmpty(res.Line3) ? LocStr.Difficulty + ": " + this.poolStatus.Diff : "");
            return res;
        }

        public MarkupItem GetCoinName(CoinBase coin)
        {
            // A null coin yields an empty MarkupItem rather than null, so callers can format the
            // result without checking for null.
            if (coin != null)
            {
                return new MarkupItem(coin.GetDisplayName(false, true), null, true);
            }
            return new MarkupItem();
        }
    }
}
