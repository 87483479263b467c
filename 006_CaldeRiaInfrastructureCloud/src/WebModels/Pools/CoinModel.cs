/*
 * Describes a coin with a display name, name, class, algorithm and short name, all plain string
 * properties with no validation and no defaults beyond null.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels.Pools
{
    public class CoinModel
    {
        private string _displayName;
        private string _name;
        private string _class;
        private string _algorithm;
        private string _shortName;

        public CoinModel()
        {
        }

        /// <summary>
        /// DisplayName and Name are independent; nothing derives one from the other or from
        /// ShortName.
        /// </summary>
        public string DisplayName
        {
            get { return this._displayName; }
            set { this._displayName = value; }
        }
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        public string Class
        {
            get { return this._class; }
            set { this._class = value; }
        }

        public string Algorithm
        {
            get { return this._algorithm; }
            set { this._algorithm = value; }
        }

        public string ShortName
        {
            get { return this._shortName; }
            set { this._shortName = value; }
        }
    }
}
