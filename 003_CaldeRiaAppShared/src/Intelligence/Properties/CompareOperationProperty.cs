/*
 * Pairs a CompareOperationType with its localized name through PropertyBase; both compare operator
 * lists build their entries from this class.
 */
using CaldeRia.App.Shared.Intelligence.Filter;
using CaldeRia.App.Shared.Intelligence.MinerFilters.Properties;
using CaldeRia.App.Shared.Settings.Types;

namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public class CompareOperationProperty : PropertyBase<CompareOperationType>
    {
        #region Constructors
        
        public CompareOperationProperty(CompareOperationType type, string name) : base(type, name)
        {
        }

        #endregion Constructors
    }
}
