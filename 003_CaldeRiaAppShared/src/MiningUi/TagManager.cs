/*
 * Manages miner tags for the UI. It renders tag lists as coloured text, orders tags, changes the
 * tag filter kept in shared config, and records audit entries when a miner's tags change. Tag data
 * comes from the tag collection manager, whose Updated event is forwarded to the UI thread and
 * re-raised as TagsUpdated with true. The filter setters write ConfigData.MinerTagSettings and
 * then raise TagsUpdated themselves. Both audit methods work out the difference between a miner's
 * current and selected tags through GetTagDiff; one sends the records to the audit manager, the
 * other appends them to a list supplied by the caller.
 */
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Audit;
using System.Linq;
using System.Text;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components;
using CaldeRia.App.Shared.Audit;
using CaldeRia.ResourceAccess.Data.Audit;
using CaldeRia.App.Shared.Application;

namespace CaldeRia.App.Shared.MiningUi
{
    /// <summary>
    /// Result of comparing two lists of tag ids; GetTagDiff fills Removed and may leave Added null.
    /// </summary>
    public class TagDiff
    {
        private bool change;
        private List<int> added;
        private List<int> removed;

        public bool Change
        {
            get { return this.change; }
            set { this.change = value; }
        }

        public List<int> Added
        {
            get { return this.added; }
            set { this.added = value; }
        }

        public List<int> Removed
        {
            get { return this.removed; }
            set { this.removed = value; }
        }
    }

    public class TagManager : ITagManager
    {
        private EventHandler<bool> tagsUpdated;
        /// <summary>
        /// Services are resolved when the instance is created, through field initializers that run
        /// before the constructor body. That is why tagCM is already available when the constructor
        /// subscribes to it.
        /// </summary>
        private ITagCM tagCM = ObjectContainer.Get<ITagCM>();
        private readonly IAuditManager auditManager = ObjectContainer.Get<IAuditManager>();
        private ConfigData configData = ObjectContainer.Get<ConfigData>();

        public TagManager()
        {
            // Updates from the tag collection are always reported with true.
            this.tagCM.Updated += delegate (object sender, EventArgs e)
            {
                // Event can be initiated from non-UI thread
                ObjectContainer.Get<IUiLink>().SafeInvoke(() => this.TriggerTagsUpdated(true));
            };
        }

        public event EventHandler<bool> TagsUpdated
        {
            // Subscribers are added and removed without a lock. The loop builds a new combined
            // delegate from the value it read and swaps it in only if the field is still
            // unchanged, retrying when another thread changed it in between, so no concurrent add
            // or remove is lost.
            add
            {
                EventHandler<bool> taqHandler = this.tagsUpdated;
                EventHandler<bool> taqHandler2;
                do
                {
                    taqHandler2 = taqHandler;
                    EventHandler<bool> value2 = (EventHandler<bool>)Delegate.Combine(taqHandler2, value);
                    taqHandler = System.Threading.Interlocked.CompareExchange(ref this.tagsUpdated, value2, taqHandler2);
                }
                while (taqHandler != taqHandler2);
            }
            remove
            {
                EventHandler<bool> taqHandler = this.tagsUpdated;
                EventHandler<bool> taqHandler2;
                do
                {
                    taqHandler2 = taqHandler;
                    EventHandler<bool> value2 = (EventHandler<bool>)Delegate.Remove(taqHandler2, value);
                    taqHandler = System.Threading.Interlocked.CompareExchange(ref this.tagsUpdated, value2, taqHandler2);
                }
                while (taqHandler != taqHandler2);
            }
        }

        public string GetTagDisplay(List<int> tagList)
        {
            // tagList must not be null, because Count is read directly. An empty list gives an
            // empty string, and ids with no matching tag are skipped; for example, ids 1 and 9
            // with only tag 1 known give a single entry.
            if (tagList.Count > 0)
            {
                List<string> taqHandler = new List<string>();
                foreach (int num in tagList)
                {
                    MinerTag minerTag = this.tagCM.GetById(num);
                    if (minerTag != null)
                    {
                        // Each known tag becomes its colour and description wrapped in |c|
                        // delimiters, with # before the colour. The entries are joined with a
                        // comma and a space.
                        taqHandler.Add(string.Concat(new string[]
                        {
                            "|c|#",
                            minerTag.Color,
                            "|c|",
                            minerTag.Description,
                            "|c|"
                        }));
                    }
                }
                return string.Join(", ", taqHandler);
            }
            return string.Empty;
        }

        public void TriggerTagsUpdated(bool tagsCreatedOrDeleted)
        {
            // Copying the field to a local first means a concurrent unsubscribe between the null
            // check and the call cannot leave a null delegate to invoke.
            EventHandler<bool> taqHandler = this.tagsUpdated;
            if (taqHandler != null)
            {
                taqHandler(this, tagsCreatedOrDeleted);
            }
        }

        public List<MinerTag> GetOrderedList()
        {
            return (from c in this.tagCM.GetAll()
                    orderby c.OrderId
                    select c).ToList<MinerTag>();
        }

        public void SetFilterMode(bool isMatchAll)
        {
            // Filter mode and inversion changes pass false, while ClearFilter passes true;
            // handlers of TagsUpdated receive that flag unchanged.
            configData.MinerTagSettings.FilterMatchAll = isMatchAll;
            TriggerTagsUpdated(false);
        }

        public void SetFilterInverted(bool isInverted)
        {
            configData.MinerTagSettings.FilterInverted = isInverted;
            TriggerTagsUpdated(false);
        }

        public void ClearFilter()
        {
            configData.MinerTagSettings.Filter.Clear();
            TriggerTagsUpdated(true);
        }

        public void AddTagsAudit(MinerBase miner, List<int> selectedTags, AuditUser auditUser)
        {
            try
            {
                // miner.TagList is compared against selectedTags, so this must run before the
                // miner's list is replaced by the selection. Once the two already match,
                // GetTagDiff returns null and no record is written.
                TagDiff taqHandler = GetTagDiff(miner.TagList, selectedTags);
                if (taqHandler != null)
                {
                    if (taqHandler.Change)
                    {
                        this.auditManager.AddAudit(new AuditRecord(AuditCategory.Machine, AuditAction.TagsChanged, miner.ID, this.GetTagDescriptions(taqHandler.Added, true)), auditUser);
                    }
                    else
                    {
                        // When both lists have entries, the deletion record is written before the
                        // addition record. Removed tags are described through GetById, added ones
                        // through GetCurrentById.
                        if (taqHandler.Removed?.Count > 0)
                        {
                            this.auditManager.AddAudit(new AuditRecord(AuditCategory.Machine, AuditAction.TagDeleted, miner.ID, this.GetTagDescriptions(taqHandler.Removed, false)), auditUser);
                        }
                        if (taqHandler.Added?.Count > 0)
                        {
                            this.auditManager.AddAudit(new AuditRecord(AuditCategory.Machine, AuditAction.TagAdded, miner.ID, this.GetTagDescriptions(taqHandler.Added, true)), auditUser);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the same records as AddTagsAudit, but appends them to auditTags instead of
        /// writing them, so nothing is stored until the caller handles the list.
        /// </summary>
        public void GetTagsAudit(MinerBase miner, List<int> selectedTags, AuditUser auditUser, List<AuditDataRecord> auditTags)
        {
            try
            {
                TagDiff taqHandler = GetTagDiff(miner.TagList, selectedTags);
                if (taqHandler != null)
                {
                    if (taqHandler.Change)
                    {
                        auditTags.Add(new AuditDataRecord(new AuditRecord(AuditCategory.Machine, AuditAction.TagsChanged, miner.ID, this.GetTagDescriptions(taqHandler.Added, true)), auditUser));
                    }
                    else
                    {
                        if (taqHandler.Removed?.Count > 0)
                        {
                            auditTags.Add(new AuditDataRecord(new AuditRecord(AuditCategory.Machine, AuditAction.TagDeleted, miner.ID, this.GetTagDescriptions(taqHandler.Removed, false)), auditUser));
                        }
                        if (taqHandler.Added?.Count > 0)
                        {
                            auditTags.Add(new AuditDataRecord(new AuditRecord(AuditCategory.Machine, AuditAction.TagAdded, miner.ID, GetTagDescriptions(taqHandler.Added, true)), auditUser));
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private TagDiff GetTagDiff(List<int> tagList, List<int> selectedTags)
        {
            // A null input on either side means no diff at all.
            if (tagList == null || selectedTags == null)
            {
                return null;
            }
            // Clearing every tag returns the current list object itself as Removed and leaves
            // Added null. For example, tagList [5, 7] with an empty selection gives Removed [5,
            // 7].
            if (selectedTags.Count == 0 && tagList.Count > 0)
            {
                return new TagDiff
                {
                    Removed = tagList
                };
            }
            // Except works with set semantics, so duplicates collapse and order follows the first
            // list. For example, tagList [1, 2, 3] with selection [2, 4] gives Removed [1, 3] and
            // Added [4], while equal sets give null.
            List<int> taqHandler = tagList.Except(selectedTags).ToList<int>();
            List<int> item = selectedTags.Except(tagList).ToList<int>();
            if (taqHandler.Count == 0 && item.Count == 0)
            {
                return null;
            }
            return new TagDiff
            {
                Added = item,
                Removed = taqHandler
            };
        }

        private string GetTagDescriptions(List<int> list, bool isLatest)
        {
            if (list?.Count > 0)
            {
                StringBuilder taqHandler = new StringBuilder();
                // flag is true until the first tag is appended, so the separator goes only between
                // tags that were found. A list whose ids are all unknown yields an empty string,
                // while a null or empty list yields null.
                bool flag = true;
                foreach (int id in list)
                {
                    // isLatest chooses, for each id, between the tag collection's current lookup
                    // and its plain lookup.
                    MinerTag minerTag = isLatest ? this.tagCM.GetCurrentById(id) : this.tagCM.GetById(id);
                    if (minerTag != null)
                    {
                        if (!flag)
                        {
                            taqHandler.Append(", ");
                        }
                        taqHandler.Append(minerTag.GetDescription());
                        flag = false;
                    }
                }
                return taqHandler.ToString();
            }
            return null;
        }
    }
}
