using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.App.Shared.Settings.Ui
{
    /// <summary>
    /// A named set of display choices for the miner list; profile 0 is the default one.
    /// </summary>
    [Serializable]
    public class DisplayProfile : Configurable<DisplayProfile>
    {
        public DisplayProfile()
        {
        }

        public DisplayProfile(DisplayProfile copy)
        {
            this.CopyFromClone(copy);
        }

        public string Description { get; set; }

        public override DisplayProfile Clone()
        {
            return new DisplayProfile(this);
        }

        public override void CopyFromClone(DisplayProfile clone)
        {
            base.CopyFromClone(clone);
            this.Description = clone.Description;
        }

        public override string GetDescription()
        {
            return this.Description;
        }
    }
}
