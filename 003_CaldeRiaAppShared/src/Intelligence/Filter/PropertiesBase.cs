using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.MinerFilters.Properties;

namespace CaldeRia.App.Shared.Intelligence.Filter
{
    /// <summary>
    /// A catalogue of the properties of one enum, with their display names. Each catalogue has one
    /// shared instance, built on first use from the current localization.
    /// </summary>
    public abstract class PropertiesBase<TProperty, TType, TSelf>
        where TProperty : PropertyBase<TType>
        where TSelf : PropertiesBase<TProperty, TType, TSelf>, new()
    {
        private static TSelf instance;
        private static readonly object instanceLock = new object();
        private List<TProperty> list;

        public static TSelf Instance
        {
            get
            {
                lock (instanceLock)
                {
                    return instance ?? (instance = new TSelf());
                }
            }
        }

        public List<TProperty> List
        {
            get
            {
                if (list == null)
                {
                    var newList = GetList();
                    if (UseSorting())
                    {
                        newList.Sort((a, b) => string.Compare(a.Name, b.Name, System.StringComparison.CurrentCultureIgnoreCase));
                    }
                    list = newList;
                }
                return list;
            }
        }

        protected abstract List<TProperty> GetList();

        /// <summary>
        /// Whether the list is shown sorted by name rather than in the order GetList gives.
        /// </summary>
        protected virtual bool UseSorting()
        {
            return true;
        }

        /// <summary>
        /// The entry of the given value, or null when the catalogue has none.
        /// </summary>
        public TProperty GetByType(TType type)
        {
            return List.Find(d => EqualityComparer<TType>.Default.Equals(d.Type, type));
        }

        /// <summary>
        /// The display name of the given value; the value's own name when the catalogue has none.
        /// </summary>
        public string GetNameByType(TType type)
        {
            return GetByType(type)?.Name ?? type.ToString();
        }
    }
}
