namespace CaldeRia.App.Shared.ProfitSwitching
{
    using System;

    /// <summary>
    /// Settings for a second algorithm
    /// </summary>
    [Serializable]
    public class DualAlgorithmSettings : ICloneable
    {
        /// <summary>
        /// The default initializer
        /// </summary>
        public DualAlgorithmSettings()
        {
        }

        /// <summary>
        /// Gets or sets the second algorithm
        /// </summary>
        public string Algorithm {get; set;}

        /// <summary>
        /// Gets or sets the value indicating whether to active mining for this algorithm
        /// </summary>
        public bool Active {get; set;}

        /// <summary>
        /// Returns a clone to this object
        /// </summary>
        /// <returns>The cloned object</returns>
        public object Clone()
        {
            // Both fields are a string and a bool, so this shallow copy is fully independent of
            // the source object.
            return new DualAlgorithmSettings {Algorithm = this.Algorithm, Active = this.Active};
        }
    }
}
