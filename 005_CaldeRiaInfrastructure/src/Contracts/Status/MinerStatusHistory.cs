/*
 * Keeps a snapshot of six MinerStatus values: the hash rate averages, the accepted and rejected
 * counts, and the hardware errors.
 */
namespace CaldeRia.Infrastructure.Contracts.Status
{
    public class MinerStatusHistory
    {
        /// <summary>
        /// Leaves every value at zero.
        /// </summary>
        public MinerStatusHistory()
        {

        }

        /// <summary>
        /// Copies each value once, so later changes to the source are not seen, and a null argument
        /// throws.
        /// </summary>
        public MinerStatusHistory(MinerStatus minerStatus)
        {
            this.KHashAvg = minerStatus.KHashAvg;
            this.KHash5s = minerStatus.KHash5s;
            this.SecondKHash5s = minerStatus.SecondKHash5s;
            this.Accepted = minerStatus.Accepted;
            this.Rejected = minerStatus.Rejected;
            this.HwErrors = minerStatus.HwErrors;
        }

        public double KHashAvg { get; set; }

        public double KHash5s { get; set; }

        public double SecondKHash5s { get; set; }

        public long Accepted { get; set; }

        public long Rejected { get; set; }

        public int HwErrors { get; set; }
    }
}
