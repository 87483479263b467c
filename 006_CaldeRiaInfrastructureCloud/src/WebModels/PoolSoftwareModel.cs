/*
 * Pairs a list of pool algorithm entries with a list of software algorithm entries; the
 * constructor creates neither list, so both are null until assigned.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class PoolSoftwareModel
    {
        private List<PoolAlgorithmModel> _pools;
        private List<SoftwareAlgorithmModel> _software;

        public PoolSoftwareModel()
        {
        }

        public List<PoolAlgorithmModel> Pools
        {
            get { return this._pools; }
            set { this._pools = value; }
        }

        public List<SoftwareAlgorithmModel> Software
        {
            get { return this._software; }
            set { this._software = value; }
        }
    }
}
