/*
 * Keeps two views of mining algorithms in step: a static table built from the software model's
 * definitions, and a stored, editable collection from the object container. The constructor passes
 * the model's definitions to Initialize, which replaces the static list and dictionary, then opens
 * a transaction, adds or refreshes one stored entry per definition, drops placeholder entries and
 * commits. Lookups merge both views: a stored entry wins, a stored entry that is not user-defined
 * is refreshed from the static table on each read, and any id found nowhere resolves to one shared
 * unknown-algorithm sentinel instead of null.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Components.Algorithm;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    public class AlgorithmManager : IAlgorithmManager
    {
        /// <summary>
        /// Field initializers run before the constructor body, so Initialize can already use this
        /// collection; every collection call below casts it to
        /// ICollectionManager&lt;AlgorithmInfo&gt;.
        /// </summary>
        private IAlgorithmCM _activeAlgCollection = ObjectContainer.Get<IAlgorithmCM>();

        public AlgorithmManager( )
        {
            // Initial setup of static algorithm
            var model = ObjectContainer.Get<ISoftwareModelManager>().Software;
            Initialize( model?.Algorithm );
        }

        /// <summary>
        /// Static, so all instances share these tables; until Initialize receives a non-empty list
        /// they stay empty and every static lookup gives the sentinel.
        /// </summary>
        private static Dictionary<string, AlgorithmInfo> _algoDict = new Dictionary<string, AlgorithmInfo>( );
        private static List<AlgorithmInfo> _algoList = new List<AlgorithmInfo>( );

        /// <summary>
        /// Returned for any name not found, so callers never get null; it is one shared instance
        /// that is never modified.
        /// </summary>
        private static readonly AlgorithmInfo UnknowAlgorithm = new AlgorithmInfo( "unknownAlg", string.Concat(Loc.GetString("unknownAlg"), @" (", Loc.GetString("unknownAlgM"), @")" ),
                                                                     0d, MetricPrefix.None, true, 0 );

        /// <summary>
        /// Linear search of the open transaction's working list by algorithm id; returns null when
        /// nothing matches, which Initialize and GetUserDefinedAlgoInfo test for.
        /// </summary>
        private AlgorithmInfo GetEditAlgorithmWorkList( string algo )
        {
            var list = ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).GetCurrentWorkingList( );
            return list.Find( x => x.Algorithm == algo );
        }

        private AlgorithmInfo GetReadOnlyAlgo( string algo )
        {
            return ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).FastGetByString( algo );
        }

        private void Initialize( List<AlgorithmDefinition> algos )
        {
            // Do not initialize if no new algorithm have arrive
            if( algos == null || algos.Count == 0 )
                return;

            // Both tables are built in locals and assigned only after the loop, so a repeated id
            // makes Dictionary.Add throw before either shared table is replaced.
            var tmpList = new List<AlgorithmInfo>( );
            var tmpDict = new Dictionary<string, AlgorithmInfo>( );
            algos.ForEach( x =>
            {
                // Every static entry starts enabled with a zero final argument; only id, name,
                // default hashrate and metric come from the model.
                var algo = new AlgorithmInfo( x.Algorithm, x.Name, x.DefaultHashrate, x.DefaultMetric, true, 0d );
                tmpDict.Add( algo.Algorithm, algo );
                tmpList.Add( algo );
            } );

            // Set up the fast way algorithm so that it can work even if there are no algorithm stored.
            // This is for when new modules are installed.
            _algoList = tmpList;
            _algoDict = tmpDict;

            // Create new algorithm that doesnt exists
            ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).StartTransaction( );
            // Matching is by id: an existing stored entry is refreshed in place, a missing one is
            // created, filled and injected, so running this again with the same definitions adds
            // no second entry for any id.
            _algoList.ForEach( x =>
            {
                var algo = GetEditAlgorithmWorkList( x.Algorithm );
                if( algo == null )
                {
                    var algoNeedUpdate = ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).CreateNewItem( );
                    algoNeedUpdate.CopyFromStatic( x );
                    algoNeedUpdate.AlgorithmSettings.Enabled = x.AlgorithmSettings.Enabled;
                    ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).InjectItemToTransaction( algoNeedUpdate );
                }
                else
                {
                    algo.CopyFromStatic( x );
                }
            } );

            // Remove the placeholder entry for unknown algorithms
            var currentList = ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).GetCurrentWorkingList( );
            // The string is the sentinel's id; the filtered list is handed back through
            // UpdateTransaction before the commit.
            currentList.RemoveAll( x => x.Algorithm == "unknownAlg" );
            ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).UpdateTransaction( currentList );

            ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).Commit( true );
        }

        /// <summary>
        /// Later initializations assign a new list rather than editing this one, so a reference a
        /// caller already holds keeps the older contents.
        /// </summary>
        public static IReadOnlyList<AlgorithmInfo> GetStaticAlgorithmList( )
        {
            return _algoList;
        }

        public List<AlgorithmInfo> GetCombinedList( bool onlyEnabled )
        {
            var list = new List<AlgorithmInfo>( );
            var srcList = ((ICollectionManager<AlgorithmInfo>)_activeAlgCollection).GetCurrentWorkingList( );

            foreach( var item in srcList )
            {
                var algo = GetCombinedAlgorithmInfo( item.Algorithm );
                if( !onlyEnabled || algo.AlgorithmSettings.Enabled )
                {
                    list.Add( algo );
                }
            }

            // User-defined entries compare with a "000Z" prefix, grouping them ahead of names that
            // start with letters: a user entry "Beta" compares as "000ZBeta" and sorts before a
            // static "Alpha". The names themselves are not changed.
            list.Sort( ( x, y ) =>
             {
                 var xName = x.Name;
                 var yName = y.Name;
                 if( x.IsUserDefined )
                     xName = "000Z" + xName;
                 if( y.IsUserDefined )
                     yName = "000Z" + yName;
                 return xName.CompareTo( yName );
             } );

            return list;
        }

        /// <summary>
        /// Null, or an id missing from the static dictionary, gives the shared sentinel.
        /// </summary>
        public static AlgorithmInfo GetStaticAlgorithmInfo( string algorithm )
        {
            if( algorithm != null && _algoDict.ContainsKey( algorithm ) )
                return _algoDict[ algorithm ];
            return UnknowAlgorithm;
        }

        /// <summary>
        /// Decides from the first character alone, with no lookup: "7abc" gives true, "abc" false,
        /// and null or empty gives false.
        /// </summary>
        public bool IsUserDefinedFast( string algorithm )
        {
            return !string.IsNullOrEmpty( algorithm ) && char.IsDigit( algorithm[ 0 ] );
        }

        private AlgorithmInfo GetUserDefinedAlgoInfo( string algorithm, bool useTransaction )
        {
            // useTransaction picks the working-list search; otherwise the collection's
            // FastGetByString path is read. A miss on either becomes the sentinel, which
            // GetCombinedAlgorithmInfo detects by reference.
            var values = useTransaction ? GetEditAlgorithmWorkList( algorithm ) : GetReadOnlyAlgo( algorithm );
            if( values == null )
            {
                values = UnknowAlgorithm;
            }

            return values;
        }

        /// <summary>
        ///     Retrieve info about an algorithm, it will consider both system and users settings for the algorithm
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="useTransaction">True if we want the live transaction values or false if we want the cached config data.</param>
        /// <returns></returns>
        public AlgorithmInfo GetCombinedAlgorithmInfo( string algorithm, bool useTransaction = true )
        {
            // With no stored entry the static table answers, and may itself return the sentinel. A
            // stored entry that is not user-defined is refreshed through CopyFromStatic on every
            // call, from the sentinel when its id is absent from the static table.
            AlgorithmInfo retValue = GetUserDefinedAlgoInfo( algorithm, useTransaction );
            if( ReferenceEquals( retValue, UnknowAlgorithm ) )
                return GetStaticAlgorithmInfo( algorithm );

            if( !retValue.IsUserDefined )
            {
                AlgorithmInfo staticAlgo = GetStaticAlgorithmInfo( algorithm );
                retValue.CopyFromStatic( staticAlgo );
            }

            return retValue;
        }

        public string GetCoinAlgorithmString( CoinBase coin, bool useTransaction )
        {
            // A null coin yields an empty string; an unknown id yields the sentinel's localized
            // name.
            return coin != null ? GetAlgorithmName( coin.Algorithm, useTransaction ) : string.Empty;
        }

        public string GetAlgorithmName( string algorithm, bool useTransaction = true )
        {
            return GetCombinedAlgorithmInfo( algorithm, useTransaction ).Name;
        }
    }

}
