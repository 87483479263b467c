/*
 * Loads a catalogue of pool providers and their coins from JSON and turns chosen coins into pools.
 * The JSON comes from a local temp copy if one is present, otherwise from a download, and the
 * parsed result is cached. On every call, Get resolves each coin against the coin store, fills in
 * display fields, marks unresolved coins as ignored, and flags coins whose server URLs match an
 * existing pool. Import builds pool items from the selected coins and injects them into the
 * collection manager's transaction, optionally removing an earlier matching pool. Both methods
 * read the same manager's working list.
 */
namespace CaldeRia.App.Shared.Pools.PoolRepo
{
    using CaldeRia.App.Shared.Application.License;
    using CaldeRia.App.Shared.Application.SettingsProvider;
    using CaldeRia.App.Shared.CollectionManagers;
    using CaldeRia.App.Shared.Pools.PoolBalances;
    using CaldeRia.App.Shared.Settings.Types;
    using CaldeRia.Infrastructure;
    using CaldeRia.Infrastructure.Components.Currency;
    using CaldeRia.Infrastructure.Contracts.Pool;
    using CaldeRia.Infrastructure.Contracts.Settings;
    using CaldeRia.Infrastructure.Entities;
    using CaldeRia.Infrastructure.Mining.Currency;
    using CaldeRia.Infrastructure.Mining.PoolRepo;
    using Newtonsoft.Json;
    using GARVARO.Infrastructure;
    using GARVARO.Infrastructure.Utils;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Responsible for operations related to the 'Awesome Pool Repo'
    /// </summary>
    public class PoolRepoManager
    {
        /// <summary>
        /// Keeps the parsed repository for twenty minutes, so Get calls within that span reuse it
        /// instead of reading the file or downloading again.
        /// </summary>
        private LazyCache<RepoRoot> cache = new LazyCache<RepoRoot>(TimeSpan.FromMinutes(20), null, true);
        /// <summary>
        /// Resolved once when the instance is built. Get uses it to find existing pools, and Import
        /// uses it to create, inject and remove pools.
        /// </summary>
        private ISinglePoolCM cm = ObjectContainer.Get<ISinglePoolCM>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PoolRepoManager" /> class.
        /// </summary>
        public PoolRepoManager()
        {
        }

        /// <summary>
        /// Retrieves all providers from the repository (with related information).
        /// </summary>
        /// <returns>A list of all providers. Will never return null.</returns>
        public RepoRoot Get()
        {
            // Reassigned for each coin in the loop below; it holds only that coin's candidate
            // URLs.
            List<string> urlList;

            // The factory returns null when there is neither a readable file nor a download, or
            // when any step throws. Get turns that null into an empty root.
            RepoRoot root = this.cache.Get(() =>
            {
                RepoRoot list = null;

                try
                {
                    string repoJson = null;

                    // if repo.json exists, this is easier than refreshing first (since we need to wait for it)
                    string localFile = Path.Combine(IOHelper.GetApplicationPathWithoutFilename(), @"temp\repo.json");
                    // A local file takes precedence over the web. If the file exists but is empty,
                    // the code still falls through to the download.
                    if (File.Exists(localFile))
                    {
                        repoJson = File.ReadAllText(localFile);
                    }

                    // if still no json, download from web
                    if (string.IsNullOrEmpty(repoJson))
                    {
                        // Beta preview users get the development repository URL, and everyone else
                        // gets the regular one.
                        repoJson = WebHelper.SafeDownloadString(Singleton<CustomFeatures>.Instance.IsBetaPreview ? AppConstants.Cloud.PoolRepoDevUrl : AppConstants.Cloud.PoolRepoUrl, true);
                    }

                    if (!string.IsNullOrEmpty(repoJson))
                    {
                        // A malformed document throws here, and the catch below logs it, leaving
                        // list null.
                        list = JsonConvert.DeserializeObject<RepoRoot>(repoJson);
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc, false, "PoolRepoGet");
                }

                return list;
            }, false);

            // Callers are promised a non-null result, so a failed load becomes an empty root
            // instead.
            if (root == null)
            {
                root = new RepoRoot();
            }

            try
            {
                // Takes a copy of the working list, so the URL checks below run against a fixed
                // set of pools.
                List<SinglePool> curPoolList = new List<SinglePool>(this.cm.GetCurrentWorkingList());

                // These coin objects come from the cache and are changed in place. Each call
                // therefore recomputes their lookup and display fields, and resets AlreadyExists,
                // using the current coin store and pool list.
                foreach (RepoProvider provider in root.Providers)
                {
                    foreach (var coin in provider.Pools)
                    {
                        if (!string.IsNullOrEmpty(coin.Algorithm))
                        {
                            // A coin that names an algorithm is looked up by name and algorithm
                            // together. Without an algorithm, any coin with that name is accepted.
                            coin.CoinObj = ObjectContainer.Get<ICoinStore>().GetCoinByName(coin.Coin, coin.Algorithm);
                        }
                        else
                        {
                            coin.CoinObj = ObjectContainer.Get<ICoinStore>().GetAnyCoinByName(coin.Coin);
                        }

                        // The generic fallback applies only when the provider includes all coins
                        // and the coin names an algorithm. For example, an unknown coin "ABC" with
                        // an algorithm set gets the generic coin for that algorithm, and the next
                        // check then decides whether that result is usable.
                        if (coin.CoinObj == null || !coin.CoinObj.IsAny)
                        {
                            if (provider.IncludeAllCoins && !string.IsNullOrEmpty(coin.Algorithm))
                            {
                                coin.CoinObj = (CoinBase)ObjectContainer.Get<ICoinStore>().GetGenericCoinByAlgorithm(coin.Algorithm);
                            }
                        }

                        if (coin.CoinObj != null && coin.CoinObj.IsAny)
                        {
                            // Stratum-class coins show the raw repository coin name rather than
                            // the store's display name.
                            if (coin.CoinObj.Class == CoinClass.Stratum)
                            {
                                coin.DisplayName = coin.Coin;
                            }
                            else
                            {
                                coin.DisplayName = coin.CoinObj.GetDisplayName(false, true);
                                coin.DisplayNameWithoutShort = coin.CoinObj.Name;
                            }

                            coin.DisplayAlgorithm = ObjectContainer.Get<IAlgorithmManager>().GetAlgorithmName(coin.CoinObj.Algorithm, false);
                        }
                        else
                        {
                            // An unresolved coin keeps its repository name and is marked Ignore.
                            // Import separately skips any coin without a usable CoinObj.
                            Logger.LogMessage("Unknown coin coinstore:" + coin.Coin + " algorithm:" + coin.Algorithm);
                            coin.DisplayName = coin.Coin;
                            coin.Ignore = true;
                        }

                        // A single server URL expands to every region URL only when both the coin
                        // and the provider have regions. Otherwise the coin's list of servers is
                        // used. With neither, the list is empty and AlreadyExists stays false.
                        urlList = new List<string>();
                        if (coin.ServerUrl != null)
                        {
                            if (coin.HasRegions && provider.HasRegions)
                            {
                                urlList.AddRange(coin.GetAllRegionUrls(provider.AllRegions));
                            }
                            else
                            {
                                urlList.Add(coin.ServerUrl);
                            }
                        }
                        else if (coin.ServerUrls != null)
                        {
                            urlList.AddRange(coin.ServerUrls.Select(d => d.Url));
                        }

                        coin.AlreadyExists = false;
                        foreach (string url in urlList)
                        {
                            // Matching goes through PoolBase.UrlEquals rather than plain string
                            // equality, so a coin counts as existing only under that method's
                            // rules.
                            if (curPoolList.Find(d => PoolBase.UrlEquals(d.Url, url)) != null)
                            {
                                coin.AlreadyExists = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc2)
            {
                // If a coin throws, the coins after it are left unprocessed, but the partly
                // updated root is still returned.
                Logger.LogException(exc2, true, "UserInterfacePoolRepoGrid");
            }

            return root;
        }

        /// <summary>
        /// Imports a group of pool coins in the active transaction (and thus may be rolled back).
        /// </summary>
        /// <param name="provider">The provider of the pool coins.</param>
        /// <param name="selectedCoinList">The selected coin list (from the provider list).</param>
        /// <param name="importType">Whether the pools should be setup to automatically use profit switching or be created as unmanaged pools.</param>
        /// <param name="userWorkerName">User's worker name</param>
        /// <param name="poolSelectionName">Name of the selected region or server</param>
        /// <param name="apiKey">Optional API key to use for pools</param>
        /// <param name="removeExisting">Remove the previously created pool(s)?</param>
        /// <returns>Unique IDs of the pools created, for further processing by the caller.</returns>
        public List<int> Import(RepoProvider provider, List<RepoCoin> selectedCoinList, 
            RepoImportType importType, string userWorkerName, string poolSelectionName, string apiKey, bool removeExisting = false)
        {
            // Holds one ID per created pool, in selection order. Skipped coins contribute no
            // entry.
            List<int> poolIdList = new List<int>();
            List<SinglePool> curPoolList = new List<SinglePool>(this.cm.GetCurrentWorkingList());

            foreach (var coin in selectedCoinList)
            {
                // Worker and wallet are computed before the skip check, because the log line below
                // uses them.
                string worker = provider.GetEffectiveWorker(coin, userWorkerName, coin.UserSpecifiedWallet);
                string wallet = provider.GetEffectiveWallet(coin, userWorkerName, coin.UserSpecifiedWallet);
                string description = provider.DisplayName + " - " + coin.Coin;
                if (coin.CoinObj == null || !coin.CoinObj.IsAny)
                {
                    Logger.LogWarning("Skipped pool creation (probably coin not supported): " + description);
                    continue; // don't create this coin, since we can't even display it
                }

                string url = coin.ServerUrl;
                if (coin.HasRegions)
                {
                    // The region is chosen by exact name match, falling back to the first region.
                    // If the provider has no regions, url stays as the coin's ServerUrl. For
                    // example, asking for "EU" when only US and ASIA exist picks US.
                    string selection = provider.AllRegions.Find(d => d.Name.Equals(poolSelectionName))?.PartialUrl;
                    if (selection == null )
                    {
                        selection = provider.AllRegions.Count > 0 ? provider.AllRegions[0].PartialUrl : null;
                    }

                    if (selection != null)
                    {
                        url = coin.GetSpecificRegionUrl(selection);
                    }
                }
                else if (coin.HasMultipleServers)
                {
                    // With no name match the first server is used, so this branch needs ServerUrls
                    // to have at least one entry.
                    url = coin.ServerUrls.Find(d => d.Name.Equals(poolSelectionName))?.Url;
                    if (url == null)
                    {
                        url = coin.ServerUrls[0].Url;
                    }
                }

                Logger.LogMessage("Creating pool " + url + " for worker " + worker + ", for " + description + " mining a wallet " + wallet);
                var pool = this.cm.CreateNewItem();
                pool.Url = url;
                pool.WorkerName = worker;
                pool.PlainWorkerPassword = string.Empty;
                pool.Coin = coin.CoinObj;
                pool.Description = description;
                pool.WalletAddress = wallet;
                pool.Personalization = coin.PersonalizationString;
                pool.PlainWorkerPassword = coin.Password; // can be NULL

                // The pool API is switched on only when the balance manager has an adapter for
                // this exact URL.
                if (ObjectContainer.Get<IPoolBalanceManager>().GetAdapter(url) != null)
                {
                    pool.EnableApi = true; // so reward values are shown properly
                }

                pool.ApiKey = apiKey; // for any coins that support API keys

                if (!string.IsNullOrEmpty(coin.ClaymoreEsm))
                {
                    pool.ClaymoreSettingValues.Add("esm", coin.ClaymoreEsm);
                }

                if (!string.IsNullOrEmpty(coin.PhoenixProto))
                {
                    pool.ClaymoreSettingValues.Add("proto", coin.PhoenixProto);
                }

                // The new pool joins the current transaction rather than being saved directly, so
                // it can still be rolled back along with the transaction.
                this.cm.InjectItemToTransaction(pool);

                if (removeExisting)
                {
                    // Removal requires exact string equality on both Description and Url. It
                    // searches the snapshot taken before the loop, so pools created in this call
                    // are never candidates. For example, only an existing "Provider - COIN" pool
                    // with the identical URL is removed.
                    var removed = curPoolList.Find(d => d.Description == description && d.Url == url);
                    if (removed != null)
                    {
                        this.cm.RemoveFromCurrentTransaction(removed.ID);
                    }
                }

                // The ID is read after injection and returned, so the caller can pass it on for
                // further processing.
                poolIdList.Add(pool.ID);
            }

            return poolIdList;
        }
    }
}
