/*
 * Mutable arguments for a removal step: a list of int ids to remove and a Cancel flag. Cancel
 * starts false and RemoveList starts null.
 */
namespace CaldeRia.Infrastructure.Entities
{
    using System.Collections.Generic;

    public class BeforeRemoveArgs
    {
        private bool cancel;
        private List<int> removeList;

        public BeforeRemoveArgs()
        { }

        public bool Cancel
        {
            get => cancel;
            set => cancel = value;
        }

        public List<int> RemoveList
        {
            get => removeList;
            set => removeList = value;
        }
    }
}
