using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.App.Shared.WalletBalances
{
    /// <summary>
    /// A wallet whose balance is followed.
    /// </summary>
    [Serializable]
    public class Wallet : Configurable<Wallet>
    {
        public Wallet()
        {
        }

        public Wallet(Wallet copy)
        {
            this.CopyFromClone(copy);
        }

        public override Wallet Clone()
        {
            return new Wallet(this);
        }

        public override void CopyFromClone(Wallet clone)
        {
            base.CopyFromClone(clone);
        }
    }
}
