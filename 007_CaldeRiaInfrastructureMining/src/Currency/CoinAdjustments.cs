/*
 * Holds correction factors for coin profit calculations, loaded as a CoinCalcOverview through a
 * ServiceDataLoader. The loader's ProcessData event rebuilds all lookup tables under _locker, and
 * the reading methods take the same lock, so a reload and a read never overlap. Exponent-factor
 * lookups go through a lazy cache keyed by algorithm plus coin name. When the system overview
 * reports an update, its CoinCalc section is offered to the loader again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    public class CoinAdjustments
    {
        private readonly IAlgorithmManager _algorithmManager = ObjectContainer.Get<IAlgorithmManager>();

        /// <summary>
        /// Each table is cleared and refilled as a whole on every reload; it is only read or
        /// written while _locker is held.
        /// </summary>
        private readonly Dictionary<string, double> _algorithmExpFactor = new Dictionary<string, double>();
        private readonly Dictionary<string, double> _exactAlgorithmExpFactor = new Dictionary<string, double>();
        private readonly Dictionary<string, double> _coinExpFactor = new Dictionary<string, double>();
        private readonly Dictionary<string, Dictionary<string, double>> _specialAdjustments = new Dictionary<string, Dictionary<string, double>>();
        private readonly Dictionary<string, Dictionary<string, double>> _coinSpecialAdjustments = new Dictionary<string, Dictionary<string, double>>();
        private readonly List<CoinOverride> _coinOverrides = new List<CoinOverride>();

        /// <summary>
        /// Built with a 20 second span; GetExpFactor goes through it, calling CoinExpFactor on a
        /// miss.
        /// </summary>
        private readonly LazyCacheDict<string, double> _cache = new LazyCacheDict<string, double>( TimeSpan.FromSeconds( 20 ) );

        private readonly ServiceDataLoader<CoinCalcOverview> _loader = new ServiceDataLoader<CoinCalcOverview>();
        private object _locker = new object( );

        public CoinAdjustments()
        {
            var overviewManager = ObjectContainer.Get<ISystemOverviewManager>( );
            // Attach notification events
            _loader.ProcessData += LoaderProcessData;
            // The currently downloaded CoinCalc section, if any, is passed as the initial data; a
            // missing overview manager gives null here and no update subscription.
            _loader.Init( "CoinCalcDataLoader", typeof(CoinAdjustments), "CoinCalc", overviewManager?.DownloadedOverview?.CoinCalc, true );
            if(overviewManager != null)
                overviewManager.OverviewUpdated += OnSystemOverviewUpdated;
        }

        private void LoaderProcessData( object arg1, CoinCalcOverview arg2 )
        {
            lock( _locker )
            {
                DoProcessData( arg2 );
            }
        }

        private void DoProcessData(CoinCalcOverview obj)
        {
            _algorithmExpFactor.Clear( );

            // Each entry is a dictionary whose first pair alone is used, so an empty entry makes
            // First throw, and a key repeated across entries makes Add throw.
            foreach( var dict in obj.AlgorithmExpFactor )
            {
                _algorithmExpFactor.Add( dict.First().Key, dict.First().Value );
            }

            _exactAlgorithmExpFactor.Clear( );

            foreach( var dict in obj.AlgorithmExpFactorWildcard )
            {
                _exactAlgorithmExpFactor.Add( dict.First().Key, dict.First().Value );
            }

            _coinExpFactor.Clear( );

            foreach( var dict in obj.CoinExpFactor )
            {
                _coinExpFactor.Add( dict.First().Key, dict.First().Value );
            }

            _specialAdjustments.Clear( );
            foreach( var dict in obj.SpecialAdjustments )
            {
                string key = dict.First().Key;
                var to = new Dictionary<string, double>( );
                foreach( var dictAdjust in dict.First().Value )
                {
                    to.Add( dictAdjust.First().Key, dictAdjust.First().Value );
                }
                _specialAdjustments.Add( key, to );
            }

            _coinSpecialAdjustments.Clear( );
            // Unlike the other sections, every pair of each entry is read. The outer key is what
            // GetSpecialAdjustment looks up by provider string, and the inner keys are matched
            // there against the coin short name.
            foreach( var dict in obj.CoinSpecialAdjustments )
            {
                string coinName;
                foreach( var dictAdjust in dict )
                {
                    coinName = dictAdjust.Key;
                    var to = new Dictionary<string, double>( );
                    foreach( var dict1 in dictAdjust.Value )
                    {
                        to.Add( dict1.First().Key, dict1.First().Value );
                    }
                    _coinSpecialAdjustments.Add( coinName, to );
                }
            }

            _coinOverrides.Clear( );
            foreach( var item in obj.AlgorithmOverride )
            {
                var over = new CoinOverride();
                over.ShortName = item.Coin;
                over.FromAlgorithm = item.FromAlgorithm;
                over.Algorithm = item.Algorithm;
                _coinOverrides.Add( over );
            }
        }

        /// <summary>
        /// Precedence: a coin-specific value for the provider, then an algorithm value for the
        /// provider, then 1.0. For example, if the provider's coin table maps the coin's short name
        /// to 0.9, the result is 0.9 whatever the algorithm table holds.
        /// </summary>
        public double GetSpecialAdjustment( CoinStats stats )
        {
            var provider = PerformanceEnum<CoinStatProvider>.GetString( ( int ) stats.SourceProviderType );
            double retValue = 1.0d;
            lock( _locker )
            {
                // Process provider based specific
                if( _coinSpecialAdjustments.TryGetValue( provider, out var listAdjust ) && !string.IsNullOrEmpty( stats.ShortName ) && listAdjust.TryGetValue( stats.ShortName, out var spValue ) )
                {
                    retValue = spValue;
                }
                else if( _specialAdjustments.TryGetValue( provider, out var addjustments ) && addjustments.TryGetValue( stats.Algorithm, out var algoAdjustment ) )
                {
                    // Opening for some default special pricing for the provider.
                    retValue = algoAdjustment;
                }
            }
            return retValue;
        }

        public double GetExpFactor( string algorithm, string coinName )
        {
            // Concatenating null strings gives "", so only when both arguments are null or empty
            // is the cache skipped and 32 returned.
            string cacheKey = algorithm + coinName;
            if( !string.IsNullOrEmpty( cacheKey ) )
                return _cache.Get( cacheKey, ( ) => CoinExpFactor(algorithm, coinName) );
            return 32.0d;
        }

        private double CoinExpFactor(string algorithm, string coinName)
        {
            // Algorithm real name
            string algorithmRealName;
            // Ids that start with a digit are resolved to their display name from cached config
            // data; other ids are used as they are.
            if( _algorithmManager != null && _algorithmManager.IsUserDefinedFast( algorithm ) )
            {
                algorithmRealName = _algorithmManager.GetAlgorithmName( algorithm, false );
            }
            else
            {
                algorithmRealName = algorithm;
            }

            // Normalize and calculate ExpFactor
            algorithmRealName = ( algorithmRealName ?? string.Empty ).ToLowerInvariant( );

            lock( _locker )
            {
                // Precedence: exact coin name, then the exact raw algorithm id, then a substring
                // match of the lowercased name, then 32. For example, a user id resolving to
                // "MyHash" becomes "myhash" and matches a signature key "hash"; keys are compared
                // as stored, not lowercased.
                if( coinName != null && _coinExpFactor.TryGetValue( coinName, out double factor ) )
                {
                    return factor;
                }

                if( algorithm != null && _algorithmExpFactor.TryGetValue( algorithm, out factor ) )
                {
                    return factor;
                }

                // Runs under the lock, and the first match in dictionary enumeration order wins when
                // several signatures match.
                foreach( var factorPair in _exactAlgorithmExpFactor )
                {
                    var expSignature = factorPair.Key;
                    if( algorithmRealName.Contains( expSignature ) )
                    {
                        return factorPair.Value;
                    }
                }
            }

            return 32.0d;
        }

        /// <summary>
        /// Returns a new list under the lock, so callers can enumerate while a reload runs; the
        /// CoinOverride objects themselves are shared with the table.
        /// </summary>
        public List<CoinOverride> GetCoinOverrideList()
        {
            lock (_locker)
            {
                return new List<CoinOverride>(_coinOverrides);
            }
        }

        private void OnSystemOverviewUpdated( object sender, EventArgs e )
        {
            // Re-reads the overview manager from the container on each event and may pass null
            // when no CoinCalc data is present.
            _loader.ConsiderLoad( ObjectContainer.Get<ISystemOverviewManager>( )?.DownloadedOverview?.CoinCalc, null );
        }

        private sealed class NamedValueParser
        {
            private string _name;
            private double _value;

            public NamedValueParser( JObject obj )
            {
                var item = obj.First as JProperty;
                SetEntryName( item.Name );
                SetEntryValue( Convert.ToDouble( item.Value ) );
            }

            public string GetEntryName( )
            {
                return _name;
            }

            public void SetEntryName( string name )
            {
                _name = name;
            }

            public double GetEntryValue( )
            {
                return _value;
            }

            public void SetEntryValue( double value )
            {
                _value = value;
            }
        }
    }
}
