/*
 * Pairs a pool's id, name and type with its algorithm, implementing ISharedSinglePool through
 * plain properties with no validation.
 */
using CaldeRia.Infrastructure.Shared.Mining;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class PoolAlgorithmModel : ISharedSinglePool
    {
        private int _id;
        private string _name;
        private string _type;
        private string _algorithm;

        public PoolAlgorithmModel()
        {
        }

        /// <summary>
        /// ID defaults to 0, and Name, Type and Algorithm default to null until set; the
        /// constructor assigns nothing.
        /// </summary>
        public int ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        public string Type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        public string Algorithm
        {
            get { return this._algorithm; }
            set { this._algorithm = value; }
        }
    }
}
