/*
 * Contract for miner tags: an ordered tag list, display text for a list of tag ids, and a filter
 * with inverted and match-all modes. It also raises a TagsUpdated event with a bool argument and
 * adds or reads tag audit records for a miner.
 */
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Mining
{
    public interface ITagManager
    {
        event EventHandler<bool> TagsUpdated;

        void ClearFilter();
        List<MinerTag> GetOrderedList();
        string GetTagDisplay(List<int> tagList);
        void SetFilterInverted(bool isInverted);
        void SetFilterMode(bool isMatchAll);
        void TriggerTagsUpdated(bool tagsCreatedOrDeleted);

        void AddTagsAudit(MinerBase miner, List<int> selectedTags, AuditUser auditUser);
        void GetTagsAudit(MinerBase miner, List<int> selectedTags, AuditUser auditUser, List<AuditDataRecord> auditTags);
    }
}
