using System;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Mining.CoinStatServices.Exchanges;

namespace CaldeRia.App.Shared.Settings.Mining
{
    /// <summary>
    /// A coin exchange that prices may be taken from; the list holds one entry per known exchange type.
    /// </summary>
    [Serializable]
    public class Exchange : Configurable<Exchange>
    {
        public Exchange()
        {
        }

        public Exchange(Exchange copy)
        {
            this.CopyFromClone(copy);
        }

        public ExchangeType ExchangeType { get; set; }

        public string Description { get; set; }

        public override Exchange Clone()
        {
            return new Exchange(this);
        }

        public override void CopyFromClone(Exchange clone)
        {
            base.CopyFromClone(clone);
            this.ExchangeType = clone.ExchangeType;
            this.Description = clone.Description;
        }

        public override string GetDescription()
        {
            return this.Description;
        }
    }
}
