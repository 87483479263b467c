using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// A tag that can be put on miners: its text and the colour it is shown in.
    /// </summary>
    [Serializable]
    public class MinerTag : Configurable<MinerTag>
    {
        public MinerTag()
        {
        }

        public MinerTag(MinerTag copy)
        {
            this.CopyFromClone(copy);
        }

        public string Description { get; set; }

        /// <summary>
        /// Hex colour without the leading '#', as the markup expects it.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Position of the tag in the tag list.
        /// </summary>
        public int OrderId { get; set; }

        public override MinerTag Clone()
        {
            return new MinerTag(this);
        }

        public override void CopyFromClone(MinerTag clone)
        {
            base.CopyFromClone(clone);
            this.Description = clone.Description;
            this.Color = clone.Color;
            this.OrderId = clone.OrderId;
        }

        public override string GetDescription()
        {
            return this.Description;
        }
    }
}
