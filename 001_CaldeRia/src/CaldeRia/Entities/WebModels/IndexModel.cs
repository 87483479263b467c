/*
 * Builds the main page's web response from the groups and miners that the optional user group may
 * see, each sorted by SortOrder. Every miner gets a MinerModel nested under its group, and miners
 * with a valid status update add to a total 5-second hashrate. Manual actions come from the rule
 * manager. Populate appends to the lists created in the constructor, so calling it twice on one
 * instance duplicates entries.
 */
using CaldeRia.Components.Intelligence;
using System;
using System.Collections.Generic;

namespace CaldeRia.Entities.WebModels
{
    public class IndexModel : WebResponseBase
    {
        public IndexModel()
        {
            this.GroupList = new List<MinerGroupModel>();
            this.ManualActionList = new List<ManualActionModel>();
        }

        public string TotalHashrate5s { get; set; }
        public bool HasManualAction { get; set; }
        public List<ManualActionModel> ManualActionList { get; set; }
        public List<MinerGroupModel> GroupList { get; set; }

        public void Populate(CaldeRia.Entities.Account.UserGroup filterUserGroup = null)
        {
            var miningGroupList = MinerApplication.GetInstance().GetPermissionManager().FilterGroupList(MinerApplication.GetInstance().GetGroupManager().GetGroupList(true), filterUserGroup);
            var minerList = MinerApplication.GetInstance().GetPermissionManager().FilterMinerList(MinerApplication.GetInstance().GetMinerManager().GetMinerList(), filterUserGroup);

            System.Comparison<MinerGroup> groupSorter = (item1, item2) =>
            {
                return item1.SortOrder.CompareTo(item2.SortOrder);
            };

            System.Comparison<CaldeRia.Infrastructure.Contracts.Miner.MinerBase> minerSorter = (item1, item2) =>
            {
                return item1.SortOrder.CompareTo(item2.SortOrder);
            };

            // List.Sort is not stable, so items with equal SortOrder values may come out in any
            // order.
            miningGroupList.Sort(groupSorter);
            minerList.Sort(minerSorter);

            double totalHashrate5s = 0;

            MinerGroupModel groupModel;
            MinerModel minerModel;
            foreach (var item in miningGroupList)
            {
                groupModel = new MinerGroupModel();
                groupModel.Name = item.Name;
                groupModel.ID = item.ID;
                this.GroupList.Add(groupModel);

                // Miners are scanned once per group and matched by GroupID. A miner whose GroupID
                // matches no listed group is left out of both the tree and the total.
                foreach (var item2 in minerList)
                {
                    if (item2.GroupID == item.ID)
                    {
                        if (item2.ValidateStatusUpdate())
                        {
                            // Only miners passing ValidateStatusUpdate add their KHash5s to the
                            // running total.
                            totalHashrate5s += item2.StatusUpdate.MinerStatus.KHash5s;
                        }

                        // If building one miner's model fails, the failure is logged and that
                        // miner is skipped so the rest of the groups still fill. Its hashrate has
                        // already been added above.
                        try
                        {
                            minerModel = new MinerModel();
                            minerModel.Populate(item2.ID, filterUserGroup);
                            groupModel.MinerList.Add(minerModel);
                        }
                        catch (Exception ex)
                        {
                            GARVARO.Infrastructure.Logger.LogException(ex);
                        }
                    }
                }
            }

            var manualActionList = MinerApplication.GetInstance().GetRuleManager().GetManualActionList();
            // True only when at least one visible miner exists, though the action list below is
            // filled either way.
            this.HasManualAction = minerList.Count > 0 && manualActionList.Count > 0;
            ManualActionModel actionModel;
            foreach (var item in manualActionList)
            {
                actionModel = new ManualActionModel();
                actionModel.ID = item.ID;
                actionModel.Name = item.GetDescription();
                this.ManualActionList.Add(actionModel);
            }

            // Multiplied by 1000 before formatting, e.g. a summed KHash5s of 1500 is passed to
            // Exhash as 1,500,000.
            this.TotalHashrate5s = HumanExtensions.Exhash(totalHashrate5s * 1000);
        }
    }
}
