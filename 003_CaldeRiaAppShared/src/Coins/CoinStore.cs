using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.SystemDetails;
using CaldeRia.Infrastructure.Mining.SystemOverview;
using CaldeRia.Localization;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CaldeRia.App.Shared.CollectionManagers;


namespace CaldeRia.App.Shared.Coins
{
	/// <summary>
	/// Class responsible to keep track of coins list available in the system
	/// </summary>
	public class CoinStore : ICoinStore
	{
		public const string UnspecifiedPrefix = "Unspec";

		private const string serviceDataFile = "SERVICE_DATA_FILE";
		private const string loadServiceDataMethodName = "LOAD_SERVICE_DATA_METHOD";

		/// <summary>
		/// Coins representing the static algorithms
		/// </summary>
		private List<Coin> algorithmCoins = new List<Coin> ();
		/// <summary>
		/// Algorithm to coin short name mapping
		/// </summary>
		private Dictionary<string, string> coinShortNameToTag = new Dictionary<string, string> () {
			{ "adoge", "aax" },
			{ "bat", "bat" },
			{ "bgl", "bgl" },
			{ "bnb", "bnb" },
			{ "btt", "btttron" },
		};
		/// <summary>
		/// All available coins
		/// </summary>
		private List<Coin> availableCoins;
		private object eventLocker = new object ();

		/// <summary>
		/// The coin dictionary used for lookup by short name and algorithm
		/// </summary>
		private Dictionary<string, Coin> predefinedCoinListDict;
		/// <summary>
		/// Coin stats by short name and algorithm
		/// </summary>
		private Dictionary<string, CoinStats> coinStatsShortNameToCoinDictionary = new Dictionary<string, CoinStats> ();
		/// <summary>
		/// The force update properties
		/// </summary>
		private EventHandler<CoinPropertyUpdate> updateCoin = null;

		/// <summary>
		/// Event raised when there is change to any of the coins
		/// </summary>
		public event EventHandler<CoinPropertyUpdate> CoinPropertyUpdated
		{
			add
			{
				// Lock-free subscribe. If another thread changes updateCoin between the read and
				// the swap, CompareExchange returns the newer delegate and the loop retries, so no
				// concurrent subscription is lost.
				EventHandler<CoinPropertyUpdate> handler = updateCoin;
				EventHandler<CoinPropertyUpdate> currentHandler;
				do
				{
					currentHandler = handler;
					EventHandler<CoinPropertyUpdate> combinedHandler = (EventHandler<CoinPropertyUpdate>)Delegate.Combine(currentHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<EventHandler<CoinPropertyUpdate>>(ref updateCoin, combinedHandler, currentHandler);
				} while (handler != currentHandler);
			}

			remove
			{
				// Lock-free unsubscribe using the same compare-and-swap retry as add, so a
				// concurrent add or remove is never overwritten.
				EventHandler<CoinPropertyUpdate> handler = updateCoin;
				EventHandler<CoinPropertyUpdate> currentHandler;
				do
				{
					currentHandler = handler;
					EventHandler<CoinPropertyUpdate> removedHandler = (EventHandler<CoinPropertyUpdate>)Delegate.Remove(currentHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<EventHandler<CoinPropertyUpdate>>(ref updateCoin, removedHandler, currentHandler);
				} while (handler != currentHandler);
			}
		}

		private ConcurrentDictionary<string, Coin> algoNameToCoin = new ConcurrentDictionary<string, Coin> ();

		/// <summary>
		/// Coins by lower case short name
		/// </summary>
		private ConcurrentDictionary<string, Coin> shortNameToDefaultCoin = new ConcurrentDictionary<string, Coin> ();

		/// <summary>
		/// Ensures a reference to the coin image is OK
		/// </summary>
		private ConcurrentDictionary<string, string> imgConvertCache = new ConcurrentDictionary<string, string> ();

		private CaldeRia.Infrastructure.Mining.SystemOverview.ServiceDataLoader<CoinDetails> ServiceDataLoad = new ServiceDataLoader<CoinDetails> ();

		private IAlgorithmManager algorithmManager = ObjectContainer.Get<IAlgorithmManager> ();
		private IAlgorithmCM algorithmCollectionManager = ObjectContainer.Get<IAlgorithmCM> ();
		private ObjectLoader<IUserCoinCM> userCoinManager = new ObjectLoader<IUserCoinCM> ();
		private ConfigData configData = ObjectContainer.Get<ConfigData> ();

		public CoinStore ()
		{
			predefinedCoinListDict = new Dictionary<string, Coin> ();
			Logger.LogMessage ("Building coin store...");

			ServiceDataLoad.ProcessData += (d, h) => ProcessServiceData (h);
			ServiceDataLoad.Init (
				serviceDataFile,
				typeof (CoinStore),
				loadServiceDataMethodName,
				ObjectContainer.Get<ISystemOverviewManager> ().DownloadedDetails?.Coins,
				true
			);
			// Also when no service data loaded above: the lookups start from the stored coins.
			RebuildListDictionaries ();
			ObjectContainer.Get<ISystemOverviewManager> ().DetailsUpdated += SystemOverviewManager_DetailsUpdated;
			ObjectContainer.Get<IApplContext> ().SettingsChanged += ApplContext_SettingsChanged;
		}

		/// <summary>
		/// Get the generic coin that anticipates the provided algorithm
		/// </summary>
		/// <param name="alg">The algorithm</param>
		/// <returns>If algo is found - the generic, otherwise null</returns>
		public Coin GetGenericCoinByAlgorithm (string alg)
		{
			Coin coin = null;
			if (!string.IsNullOrEmpty (alg))
			{
				algoNameToCoin.TryGetValue (alg.ToLower (), out coin);
			}
			return coin;
		}

		private void ProcessServiceData (CoinDetails serviceCoinDetails)
		{
			lock (eventLocker)
			{
				try
				{
					#region Update coin list

					// Keyed by upper-case short name. Algorithm coins are inserted first, so a
					// service coin whose upper-cased short name matches one of them is skipped
					// below.
					Dictionary<string, Coin> rebuildDictionary = new Dictionary<string, Coin> ();
					algorithmCoins.Clear ();

					// Build coin list
					foreach (AlgorithmInfo algInfo in global::CaldeRia.Infrastructure.Mining.Currency.AlgorithmManager.GetStaticAlgorithmList ())
					{
						Coin localCoin = new Coin (CoinClass.Algo, string.Concat ("[", algInfo.Algorithm, "]"), string.Concat (Loc.GetString ("i_Algorithm"), ": ", algorithmManager.GetAlgorithmName (algInfo.Algorithm, true)), algInfo.Algorithm);
						// The tag replaces the default "[algorithm]" short name. For example, the
						// static algorithm "btt" gets the short name "btttron".
						if (coinShortNameToTag.ContainsKey (algInfo.Algorithm))
							localCoin.ShortName = coinShortNameToTag [algInfo.Algorithm];
						algorithmCoins.Add (localCoin);
						rebuildDictionary.Add (localCoin.ShortName.ToUpper (), localCoin);
					}

					Logger.LogMessage ("Merging service coins...");

					// Use this dictionary to build a default list of coins
					if (serviceCoinDetails.List != null)
					{
						foreach (CoinDefinition coinDef in serviceCoinDetails.List)
						{
							// Definitions without a short name cannot be keyed and are ignored.
							if (string.IsNullOrEmpty (coinDef.ShortName))
								continue;
							string shortName = coinDef.ShortName.ToUpper ();
							if (!rebuildDictionary.ContainsKey (shortName))
								rebuildDictionary.Add (shortName, new Coin (CoinClass.Coin, coinDef.ShortName, coinDef.Name, coinDef.Algorithm));
						}
					}

					Logger.LogMessage ("Merging service coins with predefined...");

					#region Determine which coins to add to predefined list

					foreach (KeyValuePair<string, Coin> kv in rebuildDictionary)
					{
						Coin serviceCoin = kv.Value;
						// A match here means whatever Coin.Equals considers equal.
						Coin predefinedCoin = configData.PredefinedCoinList.Find (c => c.Equals (serviceCoin));
						// Only real coins reach the predefined list; algorithm coins never do. A
						// coin that is already predefined keeps its user settings and only has its
						// algorithm refreshed from the service.
						if (serviceCoin.Class == CoinClass.Coin && predefinedCoin == null)
						{
							configData.PredefinedCoinList.Add (serviceCoin);
						}
						else if (serviceCoin.Class == CoinClass.Coin && serviceCoin.Algorithm != predefinedCoin.Algorithm)
						{
							predefinedCoin.Algorithm = serviceCoin.Algorithm;
						}
					}

					// Remove coins no longer available
					configData.PredefinedCoinList.RemoveAll (c => !rebuildDictionary.ContainsKey (c.ShortName.ToUpper ()));
					#endregion
					#region Remove coins from the service request

					// Remove coins no longer available
					if (serviceCoinDetails.RemoveList != null)
					{
						foreach (var removeCoin in serviceCoinDetails.RemoveList)
						{
							// Removal requires both the short name and the algorithm to match
							// exactly, with case-sensitive ==. It applies to both the predefined
							// and the online list.
							configData.PredefinedCoinList.RemoveAll (c => c.ShortName == removeCoin.ShortName && c.Algorithm == removeCoin.Algorithm);
							configData.OnlineCoinList.RemoveAll (c => c.ShortName == removeCoin.ShortName && c.Algorithm == removeCoin.Algorithm);
						}
					}

					#endregion
					#endregion
				}
				catch (Exception e)
				{
					// Failures are logged and swallowed. The lookup rebuild below still runs,
					// after the lock has been released.
					Logger.LogException (e);
				}
			}

			// After update we have to call rebuild of dictionaries
			RebuildListDictionaries ();
		}

		#region Handler of settings changed

		/// <summary>
		/// On Settings modified
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ApplContext_SettingsChanged (object sender, EventArgs e)
		{
			RebuildListDictionaries ();
		}
		#endregion

		/// <summary>
		/// Get the list of coins.
		/// </summary>
		/// <param name="includeUserDefined">if set to <c>true</c> we include user defined, otherwise - only predefined.</param>
		/// <returns>List of coins.</returns>
		public List<Coin> GetCoinList (bool includeUserDefined, bool currentWorking)
		{
			// A new list is built under the lock, so callers can change or sort it without
			// touching availableCoins.
			lock (eventLocker)
			{
				List<Coin> tmpArr = new List<Coin> ();
				tmpArr.AddRange (availableCoins);

				if (includeUserDefined)
				{
					IList<AlgorithmInfo> userDefined = currentWorking ? algorithmCollectionManager.GetWorkingUserDefined () : algorithmCollectionManager.GetUserDefined ();

					foreach (AlgorithmInfo item in userDefined)
						tmpArr.Add (CreateUserDefinedCoin (item.Algorithm, item.Name));

					// Sorting is needed only when user-defined coins were appended. availableCoins
					// is already sorted by name when it is rebuilt.
					tmpArr.Sort ((c, d) => {
						if (c.Name == null)
							return -1;
						return c.Name.CompareTo (d.Name);
					});
				}

				return tmpArr;
			}
		}

		/// <summary>
		/// Get all the coins that we have and when applicable - the stats for each
		/// </summary>
		/// <returns>The all coins and stats.</returns>
		public List<CoinAndStats> GetAllCoinsAndStats ()
		{
			List<CoinAndStats> coinsAndStatsToConsider = new List<CoinAndStats> ();
			// The lock covers only the snapshot of availableCoins. User coins and stats are read
			// outside it.
			lock (eventLocker)
			{
				foreach (Coin coin in availableCoins)
				{
					if (coin.IsSpecified && coin.Visible)
						coinsAndStatsToConsider.Add (new CoinAndStats (coin, null));
				}
			}

			// Add user defined coins to our collection
			foreach (UserCoin usrCoin in userCoinManager.Get ().GetAll ())
			{
				coinsAndStatsToConsider.Add (new CoinAndStats (usrCoin, usrCoin.ToCoinStats (null)));
			}

			// Update stats
			foreach (CoinAndStats item in coinsAndStatsToConsider)
			{
				// Stats are replaced only when some are found. A user coin otherwise keeps the
				// stats built from its own values.
				CoinStats statsList = GetStats (item.Coin);
				if (statsList != null)
					item.Stats = statsList;
			}

			return coinsAndStatsToConsider;
		}

		/// <summary>
		/// Create a user defined coin
		/// </summary>
		/// <param name="alg">The algorithm</param>
		/// <param name="algName">The name of the algorithm</param>
		/// <returns>The coin object</returns>
		private Coin CreateUserDefinedCoin (string alg, string algName)
		{
			// Generic coin for an algorithm. For example, algName "X" gives short name "[X]" and a
			// localized "Algorithm: X" display name.
			return new Coin (CoinClass.Algo, "[" + algName + "]", Loc.GetString ("i_Algorithm") + ": " + algName, alg);
		}

		#region Key - value coin handling

		/// <summary>
		/// Get the lookup key of the coin
		/// </summary>
		/// <param name="coin">Coin.</param>
		private string GetImgNameIdentifier (CoinBase coin)
		{
			return GetImgNameIdentifier (coin.ShortName, coin.Algorithm);
		}

		/// <summary>
		/// Get the lookup key composed of the short name and the algorithm
		/// </summary>
		/// <param name="shortName">Short name.</param>
		/// <param name="algo">Algo.</param>
		private string GetImgNameIdentifier (string shortName, string algo)
		{
			// The cache is keyed on the raw concatenation, and the value is its upper-case form.
			// For example, "btc" with "sha256" gives "BTCSHA256". Different splits share a key, so
			// ("ab","c") and ("a","bc") both map to "ABC".
			string mergedName = shortName + algo;
			string imgKeyUpper = null;
			if (mergedName == null)
				return string.Empty;

			if (!imgConvertCache.TryGetValue (mergedName, out imgKeyUpper))
			{
				// A null part contributes nothing to the key.
				imgKeyUpper = shortName?.ToUpper () + (algo != null ? algo.ToUpper () : string.Empty);
				imgConvertCache.TryAdd (mergedName, imgKeyUpper);
			}
			return imgKeyUpper;
		}
		#endregion

		/// <summary>
		/// Get the reference identifier of the coin
		/// </summary>
		/// <param name="coin">The coin</param>
		public string GetImgSrcReference (CoinBase coin)
		{
			return GetImgNameIdentifier (coin);
		}

		/// <summary>
		/// Rebuild the dictionaries that are used for efficient coin lookup
		/// </summary>
		private void RebuildListDictionaries ()
		{
			lock (eventLocker)
			{
				// Every table is built in a local and then swapped in by reference, so lock-free
				// readers see either the old table or the new one, never a partial one.
				Dictionary<string, Coin> tmp = new Dictionary<string, Coin> ();
				availableCoins = new List<Coin> ();

				// Insertion order sets precedence when keys collide: predefined, then online, then
				// algorithm coins, then user-defined algorithms. The first entry wins.
				configData.PredefinedCoinList.ForEach (c =>
				{
					if (!tmp.ContainsKey (GetImgNameIdentifier (c)))
					{
						tmp.Add (GetImgNameIdentifier (c), c);
						availableCoins.Add (c);
					}
				});

				configData.OnlineCoinList.ForEach (c =>
				{
					// A blacklisted online coin is left out of both the lookup table and the
					// visible list.
					if (!tmp.ContainsKey (GetImgNameIdentifier (c)) && !IsBlacklisted (c.Name))
					{
						tmp.Add (GetImgNameIdentifier (c), c);
						availableCoins.Add (c);
					}
				});

				// Algorithm coins enter the lookup here, but they are added to availableCoins
				// later as a whole list.
				algorithmCoins.ForEach (c =>
				{
					if (!tmp.ContainsKey (GetImgNameIdentifier (c)))
					{
						tmp.Add (GetImgNameIdentifier (c), c);
					}
				});

				// Add the user defined to the main list
				IList<AlgorithmInfo> userDefined = algorithmCollectionManager.GetUserDefined ();
				foreach (AlgorithmInfo algInfo in userDefined)
				{
					Coin userDefinedCoin = CreateUserDefinedCoin (algInfo.Algorithm, algInfo.Name);
					if (!tmp.ContainsKey (GetImgNameIdentifier (userDefinedCoin)))
					{
						tmp.Add (GetImgNameIdentifier (userDefinedCoin), userDefinedCoin);
					}
				}

				// Update our main dictionary
				predefinedCoinListDict = tmp;

				Logger.LogMessage ("Rebuilding coins list");

				// Every static algorithm coin is appended before sorting, whether or not its key
				// was already taken above.
				availableCoins.AddRange (algorithmCoins);

				// The list is sorted by display name, and that order decides which coin wins in
				// the short-name table below.
				availableCoins.Sort ((c, d) => {
					if (c.Name == null)
						return -1;
					return c.Name.CompareTo (d.Name);
				});

				// Create stats dictionary
				Dictionary<string, CoinStats> statsListDict = new Dictionary<string, CoinStats> ();
				// Null entries and entries without a short name are skipped. The first stat for
				// each key wins.
				foreach (CoinStats stat in configData.CoinSettings.CoinStatsList)
				{
					if (stat != null && stat.ShortName != null &&
						!statsListDict.ContainsKey (GetImgNameIdentifier (stat.ShortName, stat.Algorithm)))
					{
						statsListDict.Add (GetImgNameIdentifier (stat.ShortName, stat.Algorithm), stat);
					}
				}
				coinStatsShortNameToCoinDictionary = statsListDict;

				List<Coin> combinedCoinsWithUserDef = new List<Coin> ();
				combinedCoinsWithUserDef.AddRange (this.availableCoins);
				foreach (AlgorithmInfo userCoin in userDefined)
					combinedCoinsWithUserDef.Add (CreateUserDefinedCoin (userCoin.Algorithm, userCoin.Name));

				// Update algoNameToCoin, this must process the entire collection of user defined and static algorithms
				ConcurrentDictionary<string, Coin> dict = new ConcurrentDictionary<string, Coin>();

				foreach (Coin item in combinedCoinsWithUserDef)
				{
					// Only Algo-class items are keyed, by lower-case algorithm. Because
					// availableCoins comes first, static algorithm coins win over user-defined
					// ones with the same algorithm.
					string itemnameLower = item.Algorithm?.ToLower();
					if (item.Class == CoinClass.Algo && !string.IsNullOrEmpty(itemnameLower) && !dict.ContainsKey(itemnameLower))
					{
						dict.TryAdd(itemnameLower, item);
					}
				}

				algoNameToCoin = dict;

				ConcurrentDictionary <string, Coin> dictDefault = new ConcurrentDictionary<string, Coin> ();
				// Built from availableCoins only, with the first in name order winning, so user
				// coins never appear here. GetAnyCoinByName searches them separately.
				foreach (Coin item in this.availableCoins)
				{
					if (item.ShortName!=null)
					{
						string itemShortNameLower = item.ShortName.ToLower();
						if (!dictDefault.ContainsKey(itemShortNameLower))
						{
							dictDefault.TryAdd(itemShortNameLower, item);
						}
					}
				}
				shortNameToDefaultCoin = dictDefault;
			}
		}

		/// <summary>
		/// Black listing coins that cannot be mined with any known device
		/// </summary>
		public bool IsBlacklisted (string coinFullName)
		{
			// Case-insensitive prefix test on the full coin name.
			if (coinFullName != null && coinFullName.ToLower ().StartsWith ("aion"))
				return true;
			return false;
		}

		/// <summary>
		/// Update the list of downloaded stats
		/// </summary>
		/// <param name="statsList"></param>
		public void UpdateOnlineCoinList (List<CoinStats> statsList)
		{
			lock (eventLocker)
			{
				configData.CoinSettings.LastUpdate = DateTime.UtcNow;
				configData.CoinSettings.CoinStatsList = statsList;

				Coin predefined;
				// Snapshot taken before any clearing, so earlier per-coin customizations can be
				// copied onto the freshly downloaded coins.
				var localCopyOnLineCoinList = new List<Coin>();
				localCopyOnLineCoinList.AddRange(configData.OnlineCoinList);

				// When KeepRemovedCoins is set, the list is not cleared. Only unknown coins are
				// appended, and coins missing from statsList stay.
				bool property = configData.CoinSettings.KeepRemovedCoins;
				if (!property)
					configData.OnlineCoinList.Clear ();

				foreach (CoinStats statsItem in statsList)
				{
					Coin onlineCoin = statsItem.ToCoin ();
					predefined = localCopyOnLineCoinList.Find (d => d.Equals (onlineCoin));
					if (predefined != null)
					{
						string alg = onlineCoin.Algorithm;
						string name = onlineCoin.Name;
						// User settings are carried over from the previous copy, but the freshly
						// downloaded algorithm and name are kept.
						onlineCoin.CopyFromClone (predefined);
						onlineCoin.Algorithm = alg;
						onlineCoin.Name = name;
					}

					// Only coins not seen before are hidden. Known coins keep their previous
					// visibility through the copied settings.
					if (predefined == null && configData.CoinSettings.AddNewCoinsHidden)
						onlineCoin.Visible = false;

					if (!property || predefined == null)
						configData.OnlineCoinList.Add (onlineCoin);
				}
			}
			// Runs after the lock is released; the rebuild takes the lock itself.
			RebuildListDictionaries ();
		}

		#region CoinStats
		/// <summary>
		/// Fetch coin stats without any complexity
		/// </summary>
		/// <returns>The coin stats.</returns>
		/// <param name="coin">Coin.</param>
		public CoinStats FastGetCoinStats (CoinBase coin)
		{
			CoinStats stats = null;
			if (coin != null)
				coinStatsShortNameToCoinDictionary.TryGetValue (GetImgNameIdentifier (coin), out stats);
			return stats;
		}
		#endregion

		/// <summary>
		/// Updates the predefined coin.
		/// </summary>
		/// <param name="coin">Coin.</param>
		public void UpdatePredefinedCoin (CoinBase coin)
		{
			// The coin is updated in place with no lock and no rebuild. Predefined coins take
			// priority over online ones.
			Coin predefined = configData.PredefinedCoinList.Find (c => c.Equals (coin));
			if (predefined == null)
			{
				predefined = configData.OnlineCoinList.Find (c => c.Equals (coin));
			}

			if (predefined != null)
				predefined.CopyFromClone (coin);
		}

		#region Coins identification


		/// <summary>
		/// Return identifier to coin or algo
		/// </summary>
		/// <returns>The coin by identifier.</returns>
		/// <param name="coin">Coin.</param>
		public CoinBase GetCoinByIdentifier (CoinBase coin)
		{
			if (coin == null)
				return CoinBase.None;

			return GetCoinByIdentifier (coin.Class, coin.ShortName, coin.Algorithm);
		}
		/// <summary>
		/// Returns the coin based on coin ref identifier
		/// </summary>
		/// <param name="coinRef"></param>
		/// <returns></returns>
		public CoinBase GetCoinByIdentifier (CoinRef coinRef)
		{
			CoinBase cr = CoinBase.None;

			if (coinRef != null)
				cr = GetCoinByIdentifier (coinRef.Class, coinRef.ShortName, coinRef.Algorithm);

			return cr;
		}

		/// <summary>
		/// Return identifier to coin or algo
		/// </summary>
		/// <returns>The coin by identifier.</returns>
		/// <param name="coinClass">Coin class.</param>
		/// <param name="shortName">Short name.</param>
		/// <param name="algorithm">Algo.</param>
		public CoinBase GetCoinByIdentifier (CoinClass coinClass, string shortName, string algorithm)
		{
			CoinBase value = null;

			if (coinClass == CoinClass.CoinUser)
			{
				// User defined coin
				value = GetUserCoinByShortNameAndAlgorithm (shortName, algorithm);
			}
			else if (coinClass != CoinClass.None)
			{
				// Predefined coins
				value = GetCoinByShortName (shortName, algorithm);
			}

			// For Algo class, a generic coin is built when no stored one matches, so the result is
			// never null. Class None yields null.
			if (coinClass == CoinClass.Algo && value == null)
			{
				value = CreateUserDefinedCoin (algorithm, algorithmManager.GetAlgorithmName (algorithm, true));
			}
			return value;
		}

		/// <summary>
		/// Given the dictionary ref of the coin - get the coin object
		/// </summary>
		/// <returns>The by dictionary shortname.</returns>
		/// <param name="dictIdentifier">Dict identifier.</param>
		public CoinBase GetCoinByStringIdentifier (string dictIdentifier)
		{
			// The identifier is treated as a short name with no algorithm.
			return GetCoinByName (dictIdentifier, null);
		}

		/// <summary>
		/// Given the shortName and the algorithm - find the proper coin associated
		/// </summary>
		/// <returns>The coin by short name and algorithm.</returns>
		/// <param name="shortName">Short name.</param>
		/// <param name="alg">Alg.</param>
		private Coin GetCoinByShortName (string shortName, string alg)
		{
			if (!string.IsNullOrEmpty (shortName))
			{
				string imgName = GetImgNameIdentifier (shortName, alg);
				Coin coin = null;
				predefinedCoinListDict.TryGetValue (imgName, out coin);
				return coin;
			}
			return null;
		}

		/// <summary>
		/// Get a coin object for a given coin or user-defined by name
		/// </summary>
		public CoinBase GetCoinByName (string shortName, string algorithm)
		{
			CoinBase retCoin = null;
			if (!string.IsNullOrEmpty (shortName))
			{
				retCoin = GetCoinByShortName (shortName, algorithm);
				if (retCoin == null)
					retCoin = GetUserCoinByShortNameAndAlgorithm (shortName, algorithm);
			}
			return retCoin ?? CoinBase.None;
		}

		/// <summary>
		/// Gets the user coin by short name and algorithm.
		/// </summary>
		/// <returns>The user coin by short name and algorithm.</returns>
		/// <param name="shortName">Short name.</param>
		/// <param name="alg">Alg.</param>
		private CoinBase GetUserCoinByShortNameAndAlgorithm (string shortName, string alg)
		{
			string sn = shortName;
			string al = alg;
			return userCoinManager.Get ().GetAll ().Find (userCoin => userCoin.ShortName != null && userCoin.Algorithm != null && userCoin.ShortName.Equals (sn, StringComparison.OrdinalIgnoreCase) && userCoin.Algorithm.Equals (al, StringComparison.OrdinalIgnoreCase));
		}

		public CoinBase GetAnyCoinByName (string shortName)
		{
			CoinBase retCoin = null;
			if (shortName != null)
			{
				// The built-in table is keyed in lower case, and the user coin fallback compares
				// case-insensitively.
				shortName = shortName.ToLower ();
				Coin tst;
				if (shortNameToDefaultCoin.TryGetValue (shortName, out tst))
					retCoin = tst;

				if (retCoin == null)
					retCoin = userCoinManager.Get ().GetAll ().Find (userCoin => userCoin.ShortName != null && userCoin.ShortName.Equals (shortName, StringComparison.OrdinalIgnoreCase));
			}
			return retCoin;
		}

		/// <summary>
		/// Given the identifier - get the coin stats
		/// </summary>
		/// <returns>The coin stats.</returns>
		/// <param name="coin">Coin.</param>
		/// <param name="refreshCoinReference">Look up the current coin object first.</param>
		public CoinStats GetStats (CoinBase coin, bool refreshCoinReference=false)
		{
			CoinStats ret = null;

			if (coin != null)
			{
				if (refreshCoinReference)
					coin = GetCoinByIdentifier(coin) ?? coin;

				if (coin.Class == CoinClass.Coin)
				{
					// Get the stats when it is an actual coin
					ret = FastGetCoinStats (coin);
					// User overrides are layered on top of the downloaded stats.
					if (coin.OverrideStats)
						ret = coin.ToCoinStats (ret);
				}
				else if (coin.Class == CoinClass.CoinUser)
				{
					ret = coin.ToCoinStats (null);
				}
			}

			return ret;
		}

		/// <summary>
		/// Set the coin properties for the given item 
		/// </summary>
		/// <param name="coinPropUpdate">Parameters containing the coin to update + properties to affect or null to simply notify the users that they need to reload</param>
		public void SetCoinProperties (CoinPropertyUpdate coinPropUpdate)
		{
			if (updateCoin != null)
				updateCoin (this, coinPropUpdate);
		}

		/// <summary>
		/// Sets the provided properties into the defined coin (by short name)
		/// </summary>
		/// <returns><c>true</c>, if coin properties was set, <c>false</c> otherwise.</returns>
		/// <param name="shortName">Short name.</param>
		/// <param name="algorithm">Algorithm.</param>
		/// <param name="inputCoin">Input coin.</param>
		/// <param name="modifyOverrideStats">If set to <c>true</c> modify override stats.</param>
		public bool SetCoinProperties (string shortName, string name, string algorithm, CoinBase inputCoin, bool modifyOverrideStats)
		{
			bool ret = false;
			// The lookup uses the short name only. Name and algorithm matter only when a new user
			// coin must be created.
			CoinBase coinToModify = GetAnyCoinByName (shortName);
			if (coinToModify != null)
			{
				SetCoinValues (coinToModify, inputCoin, modifyOverrideStats, name);
				ret = true;
			}
			else if (!string.IsNullOrEmpty (name) && !string.IsNullOrEmpty (algorithm))
			{
				// It is possible that this is a good coin, so only worry if we can't find the algorithm from the coin list
				AlgorithmInfo algorithmalgo = algorithmManager.GetCombinedList (false).Find (d => algorithm.ToLower ().Equals (d.Name.ToLower ()));
				if (algorithmalgo != null)
				{
					UserCoin userCoin = userCoinManager.Get ().CreateNewItem ();
					userCoin.ShortName = shortName;
					userCoin.Algorithm = algorithmalgo.Algorithm;

					SetCoinValues (userCoin, inputCoin, modifyOverrideStats, name);

					userCoinManager.Get ().CommitItem (userCoin);
					ret = true;
				}
				else
				{
					Logger.LogWarning ("Failed to find algorithm: " + algorithm);
				}
			}

			// A null argument tells listeners to reload everything.
			if (ret == true && updateCoin != null)
			{
				updateCoin (this, null);
			}
			return ret;
		}

		/// <summary>
		/// Sets the coin values.
		/// </summary>
		/// <param name="coin">Coin.</param>
		/// <param name="inputCoin">Input coin.</param>
		/// <param name="modifyOverrideStats">If set to <c>true</c> modify override stats.</param>
		void SetCoinValues (CoinBase coin, CoinBase inputCoin, bool modifyOverrideStats, string optionalName)
		{
			if (!string.IsNullOrEmpty (optionalName))
				coin.Name = optionalName;

			coin.CoinValueType = inputCoin.CoinValueType;

			// Only the fields for the chosen value type are copied; all other values on the coin
			// stay as they were.
			switch (coin.CoinValueType)
			{
				case CoinValueType.Value:
					{
						coin.ProfitPerMhs = inputCoin.ProfitPerMhs;
					}
					break;

				case CoinValueType.Multiplier:
					{
						coin.ProfitFactor = inputCoin.ProfitFactor;
					}
					break;

				case CoinValueType.Stats:
					{
						coin.Difficulty = inputCoin.Difficulty;
						coin.Reward = inputCoin.Reward;
						coin.OverrideStatsDifficulty = inputCoin.OverrideStatsDifficulty;
						coin.OverrideStatsReward = inputCoin.OverrideStatsReward;

						coin.ValueInBtc = inputCoin.ValueInBtc;
						// Only the price in the selected currency is copied.
						if (coin.ValueInBtc)
							coin.ValueBtc = inputCoin.ValueBtc;
						else
							coin.ValueUsd = inputCoin.ValueUsd;
					}
					break;
			}
			if (modifyOverrideStats)
				coin.OverrideStats = inputCoin.OverrideStats;
		}

		/// <summary>
		/// Delete the user defined coin specified by the provided short name attribute
		/// </summary>
		/// <param name="shortName"></param>
		/// <returns></returns>
		public bool DeleteUserDefinedCoin (string shortName)
		{
			// Exact, case-sensitive short-name match against the working list.
			UserCoin userCoin = userCoinManager.Get ().GetCurrentWorkingList ().Find (d => d.ShortName == shortName);
			if (userCoin != null)
			{
				userCoinManager.Get ().RemoveAndCommit (userCoin.ID);

				if (updateCoin != null)
				{
					updateCoin (this, null);
				}
				return true;
			}
			return false;
		}

		#region Obtain coin stats


		/// <summary>
		/// Provided the coin - determine the stats
		/// </summary>
		/// <returns>The coin stats.</returns>
		/// <param name="coin">Coin.</param>
		public CoinStats GetCoinStats (CoinBase coin)
		{
			CoinBase cSet = coin;

			if (cSet == null)
				return null;

			// Obtain from the user per algorithm and calculate
			CoinStats retStats = null;
			if (cSet.Class != CoinClass.CoinUser)
			{
				retStats = FastGetCoinStats (cSet);
			}
			else
			{
				// If it is a user coin - get it from there
				UserCoin userCoin = userCoinManager.Get ().GetCurrentWorkingList ().Find (d => d.ShortName == cSet.ShortName);
				if (userCoin != null)
					retStats = userCoin.ToCoinStats (null);
			}

			// The override is applied over whatever base stats were found, which may be null.
			if (cSet.OverrideStats)
			{
				retStats = cSet.ToCoinStats (retStats);
			}

			return retStats;
		}

		#endregion

		#endregion

		#region Utility

		/// <summary>
		/// Get the image file name for the provided coin
		/// </summary>
		/// <param name="coin"></param>
		/// <param name="returnNullIfNotFound"></param>
		/// <returns></returns>
		public string GetCoinImageName (CoinBase coin, bool returnNullIfNotFound=false)
		{
			if (coin != null && coin.Name != null)
			{
				// Algorithm coins use the tag image path after their markers are removed. For
				// example, "[ethash]" becomes ".../tag/ethash.png".
				if (coin.Class == CoinClass.Algo && coin.ShortName != null)
					return "calderia-online-ressources/content/img/tag/" +
					coin.ShortName.ToLower ()
					.Replace (": ", string.Empty)
					.Replace ("(email)", string.Empty)
					.Replace ("[", string.Empty)
					.Replace ("]", string.Empty)
					.Replace ("(new)", string.Empty) + ".png";
				else if (coin.ShortName != null)
					return coin.ShortName.ToLower () + ".png";
			}
			// Reached when the coin has no name but does have a short name.
			if (coin != null && !string.IsNullOrEmpty (coin.ShortName))
				return coin.ShortName.ToLower () + ".png";

			if (!returnNullIfNotFound)
				return "unknown_coin.png";
			return null;
		}

		#endregion

		#region Coinstats fetch loop

		private void ProcessServiceData (object sender, CoinDetails serviceData)
		{
			ProcessServiceData (serviceData);
		}

		private void SystemOverviewManager_DetailsUpdated (object sender, EventArgs e)
		{
			// Hands the newly downloaded coin details to the loader, which decides whether to
			// reprocess them.
			ServiceDataLoad.ConsiderLoad (ObjectContainer.Get<ISystemOverviewManager> ().DownloadedDetails?.Coins, null);
		}

		#endregion
	}
}
