/*
 * Common base for pool balance adapters that holds the provider identity and whether API
 * credentials are needed. A subclass calls one of two constructors. The enum constructor also
 * derives the display name from the enum value, while the name-only one leaves the provider type
 * at its default. Callers request per-user stats through GetBalance, which subclasses override.
 */
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Intelligence;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public abstract class PoolBalanceAdapterBase
    {
        private OnlineServiceType provider;
        private string providerName;
        private bool requiresApiKey;
        private bool requiresApiSecretKey;

        public PoolBalanceAdapterBase(string providerName)
        {
            this.ProviderName = providerName;
        }

        protected PoolBalanceAdapterBase(OnlineServiceType provider)
        {
            this.Provider = provider;
            this.ProviderName = Provider.ToString();
        }

        protected OnlineServiceType Provider
        {
            get
            {
                return provider;
            }
            private set
            {
                provider = value;
            }
        }

        public string ProviderName
        {
            get
            {
                return providerName;
            }
            protected set
            {
                providerName = value;
            }
        }

        public bool RequiresApiKey
        {
            get
            {
                return requiresApiKey;
            }
        }

        /// <summary>
        /// Both credential flags start false and change only through these internal setters, so
        /// code outside the assembly can read them but cannot set them.
        /// </summary>
        internal void SetRequiresApiKey(bool value)
        {
            requiresApiKey = value;
        }

        public bool RequiresApiSecretKey
        {
            get
            {
                return requiresApiSecretKey;
            }
        }
        internal void SetRequiresApiSecretKey(bool value)
        {
            requiresApiSecretKey = value;
        }

        public OnlineServiceType GetProviderType()
        {
            return Provider;
        }

        /// <summary>
        /// An adapter that does not override this returns null instead of an empty list.
        /// </summary>
        public virtual List<BalanceUserStats> GetBalance(BalanceUser poolBalanceUser, string defaultCoinShortName, PoolBalance poolBalance)
        {
            return null;
        }
    }
}
