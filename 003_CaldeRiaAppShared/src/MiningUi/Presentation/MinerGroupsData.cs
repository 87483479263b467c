/*
 * Builds per-miner and per-group presentation data for a mining UI. The list overload of
 * CalculatePresentationData first clears the previous results and records child-to-parent group
 * links. It then runs the single-miner overload for each miner, which stores that miner's data and
 * adds it into the totals of its group and that group's direct parent. After that it sets group
 * names and notes, and finally builds virtual groups from the miner data just stored. Instance
 * dictionaries hold only the latest pass, while static members hold shared services, a per-miner
 * coin display cache and a 20-second cache of expression results.
 */
using CaldeRia.App.Shared.Formatting;
using CaldeRia.App.Shared.HeatMaps;
using CaldeRia.App.Shared.Intelligence;
using CaldeRia.App.Shared.Intelligence.ExpressionEngine;
using CaldeRia.App.Shared.Intelligence.InfoColumn;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.App.Shared.Screens.MiningScreen.TreeView;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Encryption;
using GARVARO.Infrastructure.Types;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
	/// <summary>
	/// This class stores miner presentation data
	/// </summary>
	public partial class MinerGroupsData:IEnumerable<MinerGroupPresentation>
	{
		/// <summary>
		/// Keyed by group ID, this holds real groups, their parents and the virtual groups added at
		/// the end of each pass.
		/// </summary>
		private Dictionary<int, MinerGroupPresentation> minerGroupData=new Dictionary<int, MinerGroupPresentation>();
		private Dictionary<int, MinerPresentationData> minerData = new Dictionary<int, MinerPresentationData>();
		/// <summary>
		/// Maps a subgroup ID to its parent group ID, and is rebuilt on every pass from the group
		/// list.
		/// </summary>
		private Dictionary<int, int> parentsDictionary = new Dictionary<int, int>();
		/// <summary>
		/// When false, display strings, coin display and the coin cache are skipped, so only
		/// numeric values and states are produced.
		/// </summary>
		private bool generateComplete;
		private HeatMapExpressionManager hmExpressionManager;
		private List<CaldeRia.Infrastructure.Contracts.MinerGroup.HeatMapExpression> customExpressions;
		private HashSet<int> groupIds=new HashSet<int>();
		public MinerGroupsData(bool generateComplete=true, HeatMapExpressionManager hmExpressionManager=null, List<CaldeRia.Infrastructure.Contracts.MinerGroup.HeatMapExpression> customExpressions=null)
		{
			this.generateComplete = generateComplete;
			this.hmExpressionManager = hmExpressionManager;
			this.customExpressions = customExpressions;
		}
		/// <summary>
		/// Static, so every instance shares it; it is keyed by miner ID and holds the last coin
		/// display together with its coin short name and UTC time.
		/// </summary>
		private static ConcurrentDictionary<int, CoinSnapshot> cachedCoinData = new ConcurrentDictionary<int, CoinSnapshot>();
		static IInfoColumnManager IfcManager = ObjectContainer.Get<IInfoColumnManager>();
		static ITagManager tagManager = ObjectContainer.Get<ITagManager>();
		static IMinerCollection minerCollection = ObjectContainer.Get<IMinerCollection>();
		static IMinerGroupManager minerGroupManager = ObjectContainer.Get<IMinerGroupManager>();
		static ICoinStore coinStore = ObjectContainer.Get<ICoinStore>();
		static ConfigData configData = ObjectContainer.Get<ConfigData>();
		/// <summary>
		/// Keys are built from the miner ID and the expression list, so instances with equal
		/// expressions reuse each other's results.
		/// </summary>
		static LazyCacheDict<string, List<int?>> computedCustomExpressionsByListCache = new LazyCacheDict<string, List<int?>>(TimeSpan.FromSeconds(20));


		/// <summary>
		/// Gets miner group presentation data
		/// </summary>
		/// <param name="groupId"></param>
		/// <param name="createIfNotFound"></param>
		/// <returns></returns>
		public MinerGroupPresentation GetMinerGroupData(int groupId, bool createIfNotFound=true)
		{
			// Returns the stored entry; if it is missing, creates and registers an empty one,
			// returning null only when createIfNotFound is false.
			MinerGroupPresentation groupPresentation;
			if (minerGroupData.TryGetValue(groupId, out groupPresentation))
			{
				return groupPresentation;
			}
			else if(createIfNotFound)
			{
				var presentationData = new MinerGroupPresentation(groupId);
				minerGroupData.Add(groupId,presentationData);
				return presentationData;
			}
			return null;
		}

		/// <summary>
		/// Gets miner presentation data
		/// </summary>
		/// <param name="minerId"></param>
		/// <returns></returns>
		public MinerPresentationData GetMinerData(int minerId)
		{
			// Yields null for a miner that was not computed in the current pass.
			MinerPresentationData groupPresentation;
			minerData.TryGetValue(minerId, out groupPresentation);
			return groupPresentation;
		}

		/// <summary>
		/// The order of steps matters: miners must be stored before virtual groups are built,
		/// because virtual groups read miner data back through GetMinerData.
		/// </summary>
		public void CalculatePresentationData(List<MinerBase> minerList, List<MinerGroup> groupList, List<MinerGroup> virtualGroupList = null)
		{
			//first clear the dictionary, to only have the latest data
			minerGroupData.Clear();
			minerData.Clear();

			groupList.ForEach(d => groupIds.Add(d.ID));

			//creates a dictionary that maps child groupds to parent groups
			parentsDictionary.Clear();
			foreach (var group in groupList)
			{
				// Only subgroups are recorded, and the ContainsKey check keeps a repeated group ID
				// from throwing, so the first parent seen wins.
				if (group.IsSubGroup() && !parentsDictionary.ContainsKey(group.ID))
				{
					parentsDictionary.Add(group.ID, group.ParentGroupId);
				}
			}


			// The returned data is not needed here, because the overload stores it and adds it
			// into the group totals itself.
			foreach (var miner in minerList)
			{
				//presentation data for all miners
				CalculatePresentationData(miner);
			}
			//update strings of parent-groups
			UpdateGroupStrings(groupList);

			//now calculate virtual group data
			MinerGroupPresentation newData;
			// Virtual group totals are built from the miner data of this pass; the dictionary
			// holds every miner in the collection, not just minerList, and is built once for all
			// virtual groups.
			if (virtualGroupList!=null && virtualGroupList.Count > 0)
			{
				var miners = minerCollection.GetAllMiners().ToDictionary(d => d.ID);

				foreach (var virtualGroup in virtualGroupList)
				{
					newData = CalculateVirtualGroup(virtualGroup, miners);
					minerGroupData.Add(virtualGroup.ID, newData);
				}
			}
		}

		/// <summary>
		/// If an exception occurs before the object is created, the method logs it and returns null
		/// without storing anything; if it occurs later, the partly filled data is still stored and
		/// added to the group totals.
		/// </summary>
		public MinerPresentationData CalculatePresentationData(MinerBase miner)
		{
			MinerPresentationData minerData = null;
			try
			{
				var minerPresentation = new MinerPresentation(miner, null, configData.AppearanceSettings.MinerListMode);
				var coinInfo = minerPresentation.GetCoinInfo(generateComplete);
				var nextCoin = coinStore.GetCoinByIdentifier(miner.GetCurrentCoinIdentifier());
				var isNotRunning = !miner.IsRunningState;
				var speedInfo = minerPresentation.GetSpeed(coinInfo, generateComplete, false);
				var stdTemperatures = miner.GetDeviceTemperatures();
				var coreTemperatures = miner.GetChipTemperatures();
				// A miner counts as having chip temperature if it reports chip samples or if its
				// presentation says chip temperature is shown.
				var hasChipTemp = coreTemperatures.HasSamples || minerPresentation.HasDisplayChipTemperature();

				minerData = new MinerPresentationData()
				{
					Speed = speedInfo,
					IsRunning = miner.IsRunningState,
					IsHashing = miner.IsHashingState,
					IsEnabled = miner.Enabled,
					StdMaxTemperature = stdTemperatures.Max,
					StdAvgTemperature = stdTemperatures.Avg,
					StdLowestTemperature = stdTemperatures.Min,
					ChipMaxTemperature = coreTemperatures.Max,
					ChipAvgTemperature = coreTemperatures.Avg,
					ChipLowestTemperature = coreTemperatures.Min,
					IsChipTemp = hasChipTemp
				};

				if (generateComplete)
				{
					//generate additional presentation data if required
					minerData.SpeedDisplay = speedInfo.CombinedDisplay;
					minerData.CoinDisplay = coinInfo.CombinedDisplay;
					minerData.Description = minerPresentation.GetMultilineDescription(isNotRunning);
					minerData.ProgressDisplay = minerPresentation.GetProgress(true).CombinedDisplay;
					minerData.TagText = tagManager.GetTagDisplay(miner.TagList);
					minerData.ControlState = minerPresentation.GetControlState(true);
					minerData.Additional = IfcManager.GetDisplay(miner);
				}
				// Without a resolvable coin, revenue and profit are zero but power usage is kept,
				// so group power totals still include this miner.
				if (nextCoin != null)
				{
					minerData.RevenueProfitPair = new RevenueProfitPair(coinInfo.RevenuePerDayValueBtc, coinInfo.ProfitPerDayValueBtc, coinInfo.PowerUsageValue);
					CoinSnapshot cached;
					if (generateComplete)
					{
						// The cached display is reused only while the coin short name is unchanged
						// and under 5 seconds old; for example, a display cached 3 seconds ago for
						// the same coin is reused, while one cached 6 seconds ago is rebuilt.
						if (cachedCoinData.TryGetValue(miner.ID, out cached) && nextCoin.ShortName != null && nextCoin.ShortName == cached.LastCoinIdentifier && cached.LastUpdate.AddSeconds(5) > DateTime.UtcNow)
						{
							//use cached coin
							minerData.Coin = cached.LastDisplay;
						}
						else
						{
							var coinPresentation = new CoinPresentation(nextCoin, null, configData.AppearanceSettings.MinerListMode == TreeMode.Compact);
							minerData.Coin = coinPresentation.GetCoin();
							// A coin without a short name is never cached, which also means the
							// check above can never reuse a display for it.
							if (nextCoin.ShortName != null)
							{
								cachedCoinData[miner.ID] = new CoinSnapshot()
								{
									LastCoinIdentifier = nextCoin.ShortName,
									LastUpdate = DateTime.UtcNow,
									LastDisplay = minerData.Coin
								};
							}
						}
					}
				}
				else
				{
					minerData.RevenueProfitPair = new RevenueProfitPair(0, 0, coinInfo.PowerUsageValue);
				}

				//update custom expressions
				if (hmExpressionManager != null)
				{

					// With a null list the null-conditional gives null, which is not greater than
					// 0, so no expressions are evaluated.
					if (customExpressions?.Count > 0)
					{
						// Results are cached per miner ID and expression list for 20 seconds and
						// shared by all instances that use the same expressions.
						var expressionsKey = miner.ID + "|" + string.Join("\u0001", customExpressions.Select(e => (e.IsString ? "s:" : "n:") + e.Expression));
						minerData.CustomExpressions = computedCustomExpressionsByListCache.Get(expressionsKey, () => ComputeCustomExpressions(miner));
					}
				}

			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			if (minerData != null)
			{
				// Storing is wrapped separately, so if the miner ID is already stored, Add throws,
				// the exception is logged, and the group totals and RevenuePerDay are not updated
				// for that miner.
				try
				{
					//store the generated miner data
					this.minerData.Add(miner.ID, minerData);

					//update parent group data
					AddToGroupData(miner.GroupID, minerData);

					// Writes the revenue back onto the miner; it stays null when no revenue pair
					// was created.
					miner.RevenuePerDay = minerData.RevenueProfitPair?.Revenue;
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
			}

			return minerData;
		}
		/// <summary>
		/// Returns one entry per expression, in the same order; string expressions get a null slot
		/// so that positions still line up with customExpressions.
		/// </summary>
		private List<int?> ComputeCustomExpressions(MinerBase miner)
		{
			var computedExpressions = new List<int?>(customExpressions.Count);

			foreach (var customExpression in customExpressions)
			{
				computedExpressions.Add(customExpression.IsString ? null : hmExpressionManager.Evaluate(miner, customExpression.Expression));
			}

			return computedExpressions;
		}

		/// <summary>
		/// Runs after all miners are added, and GetMinerGroupData creates an entry for groups that
		/// have no miners, so every listed group ends up with its name and notes.
		/// </summary>
		private void UpdateGroupStrings(List<MinerGroup> groupList)
		{
			foreach (var group in groupList)
			{
				UpdateStrings(group);
			}
		}


		/// <summary>
		/// Take miner presentation data and add it to group totals
		/// </summary>
		/// <param name="groupId"></param>
		/// <param name="minerData"></param>
		private void AddToGroupData(int groupId, MinerPresentationData minerData)
		{
			// The miner is added to its own group and to that group's direct parent only; for
			// groups 5 → 3 → 1, a miner in group 5 is counted in 5 and 3 but not in 1.
			MinerGroupPresentation groupPresentationData;

			//add to this group
			if (!minerGroupData.TryGetValue(groupId, out groupPresentationData))
			{
				groupPresentationData = new MinerGroupPresentation(groupId);
				minerGroupData.Add(groupId, groupPresentationData);
			}
			AddToGroup(groupPresentationData, minerData);

			//add to parent group
			int parentId;
			if(parentsDictionary.TryGetValue(groupId,out parentId))
			{
				if (!minerGroupData.TryGetValue(parentId, out groupPresentationData))
				{
					groupPresentationData = new MinerGroupPresentation(parentId);
					minerGroupData.Add(parentId, groupPresentationData);
				}
				AddToGroup(groupPresentationData, minerData);
			}
		}

		/// <summary>
		/// Only MinerCount depends on the miner being enabled (or the dashboard setting); hashing,
		/// running, temperature, revenue and current hashrate are added regardless.
		/// </summary>
		private void AddToGroup(MinerGroupPresentation groupPresentationData, MinerPresentationData minerData, bool noSpeed=false)
		{
			if (minerData.IsEnabled || configData.DashboardSettings.CountDisabledMiners)
			{//only count enabled miners, or all miners if the setting is on
				groupPresentationData.MinerCount++;
			}
			if (minerData.IsHashing)
			{
				groupPresentationData.HashingCount++;
			}
			if (minerData.IsRunning)
			{
				groupPresentationData.RunningCount++;
				// Temperature extremes and averages are taken only from running miners.
				if (groupPresentationData.StdTemperatureHighest < minerData.StdMaxTemperature) groupPresentationData.StdTemperatureHighest = minerData.StdMaxTemperature;
				if (groupPresentationData.StdTemperatureLowest > minerData.StdLowestTemperature) groupPresentationData.StdTemperatureLowest = minerData.StdLowestTemperature;
				// An average of zero is treated as no reading, so it neither adds to the sum nor
				// counts as a sample.
				if (minerData.StdAvgTemperature > 0)
				{
					groupPresentationData.StdTemperatureAvgSum += minerData.StdAvgTemperature;
					groupPresentationData.StdTemperatureSamples++;
				}

				if (groupPresentationData.ChipTemperatureHighest < minerData.ChipMaxTemperature) groupPresentationData.ChipTemperatureHighest = minerData.ChipMaxTemperature;
				if (groupPresentationData.ChipTemperatureLowest > minerData.ChipLowestTemperature) groupPresentationData.ChipTemperatureLowest = minerData.ChipLowestTemperature;
				if (minerData.ChipAvgTemperature > 0)
				{
					groupPresentationData.ChipTemperatureAvgSum += minerData.ChipAvgTemperature;
					groupPresentationData.ChipTemperatureSamples++;
				}
			}
			// noSpeed drops only the current hashrate; ideal hashrate and ideal power are still
			// added for enabled miners.
			if (minerData.Speed != null)
			{
				if (!noSpeed)
				{
					//do not count excluded miners in virtual groups
					groupPresentationData.HashrateValue += minerData.Speed.HashrateValue;
				}
				if (minerData.IsEnabled)
				{
					groupPresentationData.IdealHashrateValue += minerData.Speed.IdealHashrateValue;
					groupPresentationData.IdealPowerValue += minerData.Speed.IdealPowerValue;
				}
			}
			if (minerData.RevenueProfitPair!=null)
			{
				groupPresentationData.RevenueProfitPair.Profit += minerData.RevenueProfitPair.Profit;
				groupPresentationData.RevenueProfitPair.Revenue += minerData.RevenueProfitPair.Revenue;
				groupPresentationData.RevenueProfitPair.PowerUsage += minerData.RevenueProfitPair.PowerUsage;
			}
			if (minerData.IsChipTemp)
			{
				groupPresentationData.HasAnyChipTemp = true;
			}

			if (minerData.CustomExpressions!=null)
			{
				groupPresentationData.UpdateCustomExpressions(minerData.CustomExpressions);
			}


		}

		/// <summary>
		/// Builds a fresh total that this method does not store; the list overload adds it to
		/// minerGroupData. Miners without data from the current pass are skipped.
		/// </summary>
		public MinerGroupPresentation CalculateVirtualGroup(MinerGroup virtualGroup, Dictionary<int, MinerBase> minersDict=null)
		{
			MinerGroupPresentation newData = new MinerGroupPresentation(virtualGroup.ID);

			MinerPresentationData dat;
			// Group ID 0 is the one case that reads its miners from IncludedMiners; every other
			// virtual group is resolved through the group manager.
			if (virtualGroup.ID == 0)
			{ //group 0 takes its miners from the explicit list
				foreach (var minerId in virtualGroup.IncludedMiners)
				{
					dat = GetMinerData(minerId);
					if (dat != null) AddToGroup(newData, dat);
				}
			}
			else
			{
				//for others, resolve the miner set
				var minerSet = minerGroupManager.GetMinerSet(virtualGroup.ID, minersDict);

				foreach (var miner in minerSet.Miners)
				{
					dat = GetMinerData(miner.ID);
					// Miners marked as excluded still add to counts, temperatures and revenue;
					// only their current hashrate is left out.
					if (dat != null) AddToGroup(newData, dat, minerSet.ExcludeHashrateMiners.Contains(miner.ID));
				}
			}
			return newData;
		}

		public void UpdateStrings(MinerGroup minerGroup)
		{			
			// Because createIfNotFound is true, an entry always exists, so the null-conditional
			// call always runs.
			var groupData = GetMinerGroupData(minerGroup.ID, true);
			groupData?.UpdateStrings(minerGroup.Name, minerGroup.Notes);
		}
		public IEnumerator<MinerGroupPresentation> GetEnumerator()
		{
			// ToList copies the values, so an enumeration in progress is not broken when the next
			// pass clears the dictionary.
			return minerGroupData.Values.ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
