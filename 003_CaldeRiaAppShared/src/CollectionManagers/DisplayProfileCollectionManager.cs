/*
 * Manages display profiles stored in configData and guarantees that at least one profile exists
 * once the manager is built.
 */
using CaldeRia.App.Shared.Settings.Ui;

using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class DisplayProfileCollectionManager : CollectionManager<DisplayProfile>, IDisplayProfileCM
    {
        public DisplayProfileCollectionManager() : base(configData.DisplayProfileList, configData.CollectionNextIdentifier.DisplayProfileId)
        {
            ThisMustBeMe();
        }

        protected override void UpdateOriginalList(List<DisplayProfile> originalList, int currentHighestId)
        {
            configData.DisplayProfileList = originalList;
            configData.CollectionNextIdentifier.DisplayProfileId = currentHighestId;
        }

        public override DisplayProfile CreateNewItem() => base.CreateNewItem();

        /// <summary>
        /// Runs only when the collection is empty. It creates one profile, forces its ID to 0 and
        /// commits it, so the default profile always has id 0.
        /// </summary>
        private void ThisMustBeMe()
        {
            if(GetAll().Count == 0)
            {
                DisplayProfile result = CreateNewItem();
                result.ID = 0;
                CommitItem(result);
            }
        }
    }
}
