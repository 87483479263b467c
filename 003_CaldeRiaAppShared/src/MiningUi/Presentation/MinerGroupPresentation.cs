/*
 * Gathers statistics for one miner group and turns them into display strings. It tracks miner
 * counts, hashrate, ideal hashrate and power, revenue, profit and power usage, two sets of
 * temperature figures (standard and chip), and per-slot custom expression samples. Callers fill
 * the counters directly or merge other instances with IncreaseFromGroupPresentation, and add
 * custom expression values with UpdateCustomExpressions. UpdateStrings then builds Description,
 * TemperatureHeader, Speed and Coin from those totals, so it must run after all merging is done.
 * Averages are stored as a sum plus a sample count, so merging several groups still gives an exact
 * combined average.
 */
using System.Collections.Generic;
using CaldeRia.App.Shared.MiningUi.DisplayProfiles;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.Calculators;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Coins.Calculators;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Entities.Settings;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
	public class MinerGroupPresentation
	{
		public MinerGroupPresentation(int id)
		{
			minerGroupId = id;
			// The pair starts at zero and is never replaced, because the field is readonly and the
			// property has no setter. IncreaseFromGroupPresentation adds into this same object, so
			// it must exist from construction.
			revenueProfitPair = new RevenueProfitPair(0, 0, 0, null);
		}

		/// <summary>
		/// These three statics are shared by all instances and are resolved once, when the type is
		/// first used. ObjectContainer must therefore be able to supply ICoinCalculator and
		/// ConfigData before any instance is created.
		/// </summary>
		private static DisplayProfileManager displayProfileManager = new DisplayProfileManager();

		private static ICoinCalculator coinCalculator = ObjectContainer.Get<ICoinCalculator>();

		private static ConfigData configData = ObjectContainer.Get<ConfigData>();

		/// <summary>
		/// This is copied from the setting when the instance is built, so later changes to the
		/// setting do not affect the Display* properties of existing instances. UpdateStrings reads
		/// the live setting instead.
		/// </summary>
		public bool IsDisplayChip = configData.AppearanceSettings.DisplayAntminerChipTemperature;

		public int Id
		{
			get
			{
				return minerGroupId;
			}
		}

		public int MinerCount
		{
			get
			{
				return minerCount;
			}
			set
			{
				minerCount = value;
			}
		}

		public int RunningCount
		{
			get
			{
				return runningCount;
			}
			set
			{
				runningCount = value;
			}
		}

		public int HashingCount
		{
			get
			{
				return hashingCount;
			}
			set
			{
				hashingCount = value;
			}
		}

		public double HashrateValue
		{
			get
			{
				return hashrateValue;
			}
			set
			{
				hashrateValue = value;
			}
		}

		public double IdealHashrateValue
		{
			get
			{
				return idealHashrateValue;
			}
			set
			{
				idealHashrateValue = value;
			}
		}

		public double IdealPowerValue
		{
			get
			{
				return idealPowerValue;
			}
			set
			{
				idealPowerValue = value;
			}
		}

		public long StdTemperatureAvgSum
		{
			get
			{
				return stdTemperatureAvgSum;
			}
			set
			{
				stdTemperatureAvgSum = value;
			}
		}

		public int StdTemperatureSamples
		{
			get
			{
				return stdTemperatureSamples;
			}
			set
			{
				stdTemperatureSamples = value;
			}
		}

		public int StdTemperatureHighest
		{
			get
			{
				return stdTemperatureHighest;
			}
			set
			{
				stdTemperatureHighest = value;
			}
		}

		public int StdTemperatureLowest
		{
			get
			{
				return stdTemperatureLowest;
			}
			set
			{
				stdTemperatureLowest = value;
			}
		}

		public long ChipTemperatureAvgSum
		{
			get
			{
				return chipTemperatureAvgSum;
			}
			set
			{
				chipTemperatureAvgSum = value;
			}
		}

		public int ChipTemperatureSamples
		{
			get
			{
				return chipTemperatureSamples;
			}
			set
			{
				chipTemperatureSamples = value;
			}
		}

		public int ChipTemperatureHighest
		{
			get
			{
				return chipTemperatureHighest;
			}
			set
			{
				chipTemperatureHighest = value;
			}
		}

		public int ChipTemperatureLowest
		{
			get
			{
				return chipTemperatureLowest;
			}
			set
			{
				chipTemperatureLowest = value;
			}
		}

		public bool HasAnyChipTemp
		{
			get
			{
				return hasAnyChipTemp;
			}
			set
			{
				hasAnyChipTemp = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public string TemperatureHeader
		{
			get
			{
				return temperatureHeader;
			}
			set
			{
				temperatureHeader = value;
			}
		}

		public string Coin
		{
			get
			{
				return coin;
			}
			set
			{
				coin = value;
			}
		}

		public string Speed
		{
			get
			{
				return speed;
			}
			set
			{
				speed = value;
			}
		}

		public RevenueProfitPair RevenueProfitPair
		{
			get
			{
				return revenueProfitPair;
			}
		}

		public string Additional
		{
			get
			{
				return additional;
			}
			set
			{
				additional = value;
			}
		}

		/// <summary>
		/// int.MaxValue is the "no sample yet" value of the lowest field, so it is reported as 0
		/// rather than shown as a huge number.
		/// </summary>
		public int StdEffectiveLowestTemperature
		{
			get
			{
				if (StdTemperatureLowest != int.MaxValue)
				{
					return StdTemperatureLowest;
				}
				return 0;
			}
		}

		public int ChipEffectiveLowestTemperature
		{
			get
			{
				if (ChipTemperatureLowest != int.MaxValue)
				{
					return ChipTemperatureLowest;
				}
				return 0;
			}
		}

		/// <summary>
		/// The Display* properties choose between the chip and standard figures using the
		/// per-instance IsDisplayChip flag.
		/// </summary>
		public int DisplayAvgTemperature
		{
			get
			{
				if (!IsDisplayChip)
				{
					return GetStdAvgTemperature();
				}
				return GetChipAvgTemperature();
			}
		}

		public int DisplayTemperatureHighest
		{
			get
			{
				if (!IsDisplayChip)
				{
					return StdTemperatureHighest;
				}
				return ChipTemperatureHighest;
			}
		}

		public int DisplayEffectiveLowestTemperature
		{
			get
			{
				if (!IsDisplayChip)
				{
					return StdEffectiveLowestTemperature;
				}
				return ChipEffectiveLowestTemperature;
			}
		}

		/// <summary>
		/// Each call builds a new list with one entry per slot, in the same order as the values
		/// passed to UpdateCustomExpressions. A slot with zero samples becomes null instead of an
		/// average. The whole result is null if no values were ever added.
		/// </summary>
		public List<long?> CustomExpressions
		{
			get
			{
				if (customExpressionSamples == null)
				{
					return null;
				}
				return customExpressionSamples.ConvertAll<long?>(delegate (MergedLong d)
				{
					if (d.Samples != 0L)
					{
						return d.GetAvg();
					}
					return default(long?);
				});
			}
		}

		/// <summary>
		/// The chip branch uses the LocStr labels as they are, while the standard branch passes
		/// them through Loc.GetStringColonSpace. Both branches produce an empty header when their
		/// sample count is zero or less.
		/// </summary>
		public void UpdateStrings(string minerGroupName, string minerGroupNotes)
		{
			Description = GetDescription(minerGroupName);
			if (configData.AppearanceSettings.DisplayAntminerChipTemperature)
			{
				TemperatureHeader = ((ChipTemperatureSamples <= 0) ? string.Empty : (LocStr.AvgCS + " " + displayProfileManager.FormatTemperature(HasAnyChipTemp, GetChipAvgTemperature(), false, true, true) + "  " + LocStr.HighCS + " " + displayProfileManager.FormatTemperature(HasAnyChipTemp, ChipTemperatureHighest, false, true, true) + ";"));
			}
			else
			{
				TemperatureHeader = ((StdTemperatureSamples <= 0) ? string.Empty : (Loc.GetStringColonSpace(LocStr.AvgCS) + " " + displayProfileManager.FormatTemperature(false, GetStdAvgTemperature(), false, true, true) + "  " + Loc.GetStringColonSpace(LocStr.HighCS) + " " + displayProfileManager.FormatTemperature(false, StdTemperatureHighest, false, true, true) + ";"));
			}
			Speed = " " + LocStr.TotalCS + NumberFormatHelper.FormatHashRate(HashrateValue) + ";" + RevenueProfitPairDisplay.GetPowerDisplay(RevenueProfitPair, coinCalculator, HashrateValue);
			Coin = " " + LocStr.TotalPerDayCS + RevenueProfitPairDisplay.GetDisplay(RevenueProfitPair, coinCalculator, ";", RunningCount);
			// This is a bit-flag test, so the 24h average is appended whenever the
			// Hour24AvgHashrate bit is set, whatever other summary flags are also set.
			if ((configData.AppearanceSettings.MinerGroupSummaryDisplay & MinerGroupSummaryDisplay.Hour24AvgHashrate) == MinerGroupSummaryDisplay.Hour24AvgHashrate)
			{
				Coin = Coin + "; " + Get24hAvgHash();
			}
			Additional = minerGroupNotes;
		}

		/// <summary>
		/// With miners present, the result is either the bold hashing/running/total figure or an
		/// active/total pair. For example, RunningCount 3 and MinerCount 5 give " Name
		/// (active-label3; total-label5);". With no miners, only the name and a semicolon are used.
		/// The result is always wrapped in &amp;nbsp; on both sides.
		/// </summary>
		public string GetDescription(string minerGroupName)
		{
			string arg;
			if (MinerCount > 0)
			{
				if (configData.AppearanceSettings.MinerGroupDisplayHashingMiners)
				{
					string textToBold = displayProfileManager.FormatGroupMinerNumbers(HashingCount, RunningCount, MinerCount, true);
					arg = " " + minerGroupName + " (" + MarkupHelper.MakeBold(textToBold) + ")";
				}
				else
				{
					arg = " " + minerGroupName + " (" + LocStr.ActiveCS + RunningCount + "; " + LocStr.TotalCS + MinerCount + ");";
				}
			}
			else
			{
				arg = " " + minerGroupName + ";";
			}
			return "&nbsp;" + arg + "&nbsp;";
		}

		public int GetStdAvgTemperature()
		{
			if (StdTemperatureSamples <= 0)
			{
				return 0;
			}
			// The division is done in double and then rounded with Math.Round's default
			// midpoint-to-even rule. For example, a sum of 455 over 7 samples gives 65, and 129
			// over 2 gives 64.5, which rounds to 64.
			return SafeConvert.ToInt32(Math.Round((double)StdTemperatureAvgSum / (double)StdTemperatureSamples));
		}

		public int GetChipAvgTemperature()
		{
			if (ChipTemperatureSamples <= 0)
			{
				return 0;
			}
			return SafeConvert.ToInt32(Math.Round((double)ChipTemperatureAvgSum / (double)ChipTemperatureSamples));
		}

		/// <summary>
		/// Each call asks IMinerGroupManager for this group's 24h average, looked up by Id; nothing
		/// is cached.
		/// </summary>
		public string Get24hAvgHash()
		{
			double num = ObjectContainer.Get<IMinerGroupManager>().Get24hAvgHash(Id);
			return Loc.GetStringParam(LocStr.Hr24Average, 24) + ": " + NumberFormatHelper.FormatHashRate(num);
		}

		public double Get24hAvgHashValue()
		{
			return ObjectContainer.Get<IMinerGroupManager>().Get24hAvgHash(Id);
		}

		/// <summary>
		/// Counts, sums and revenue values are added together, while the highest and lowest values
		/// keep the maximum and minimum. Because the lowest fields start at int.MaxValue, any real
		/// sample from the other instance replaces the placeholder. The highest fields start at 0,
		/// so a negative highest value never wins. Id, IsDisplayChip, the strings and the custom
		/// expression samples are not merged.
		/// </summary>
		public void IncreaseFromGroupPresentation(MinerGroupPresentation other)
		{
			MinerCount += other.MinerCount;
			RunningCount += other.RunningCount;
			HashingCount += other.HashingCount;
			HashrateValue += other.HashrateValue;
			IdealHashrateValue += other.IdealHashrateValue;
			IdealPowerValue += other.IdealPowerValue;
			StdTemperatureAvgSum += other.StdTemperatureAvgSum;
			StdTemperatureSamples += other.StdTemperatureSamples;
			if (other.StdTemperatureHighest > StdTemperatureHighest)
			{
				StdTemperatureHighest = other.StdTemperatureHighest;
			}
			if (other.StdTemperatureLowest < StdTemperatureLowest)
			{
				StdTemperatureLowest = other.StdTemperatureLowest;
			}
			ChipTemperatureAvgSum += other.ChipTemperatureAvgSum;
			ChipTemperatureSamples += other.ChipTemperatureSamples;
			if (other.ChipTemperatureHighest > ChipTemperatureHighest)
			{
				ChipTemperatureHighest = other.ChipTemperatureHighest;
			}
			if (other.ChipTemperatureLowest < ChipTemperatureLowest)
			{
				ChipTemperatureLowest = other.ChipTemperatureLowest;
			}
			// The other instance's pair is only read, and this instance's pair is changed in
			// place.
			RevenueProfitPair.PowerUsage += other.RevenueProfitPair.PowerUsage;
			RevenueProfitPair.Revenue += other.RevenueProfitPair.Revenue;
			RevenueProfitPair.Profit += other.RevenueProfitPair.Profit;
			if (other.HasAnyChipTemp)
			{
				HasAnyChipTemp = true;
			}
		}

		/// <summary>
		/// The list grows to match values.Count. A null value still creates its slot but adds no
		/// sample, which keeps indexes aligned across calls. If a later, shorter list is passed,
		/// slots beyond its length are left unchanged.
		/// </summary>
		public void UpdateCustomExpressions(List<int?> values)
		{
			if (customExpressionSamples == null)
			{
				customExpressionSamples = new List<MergedLong>();
			}
			for (int i = 0; i < values.Count; i++)
			{
				if (customExpressionSamples.Count <= i)
				{
					customExpressionSamples.Add(new MergedLong());
				}
				int? num = values[i];
				if (num.HasValue)
				{
					customExpressionSamples[i].AddSample(num.Value);
				}
			}
		}

		private readonly int minerGroupId;

		private int minerCount;

		private int runningCount;

		private int hashingCount;

		private double hashrateValue;

		private double idealHashrateValue;

		private double idealPowerValue;

		private long stdTemperatureAvgSum;

		private int stdTemperatureSamples;

		private int stdTemperatureHighest;

		/// <summary>
		/// The lowest fields start at int.MaxValue so that the first real sample always counts as
		/// the new minimum.
		/// </summary>
		private int stdTemperatureLowest = int.MaxValue;

		private long chipTemperatureAvgSum;

		private int chipTemperatureSamples;

		private int chipTemperatureHighest;

		private int chipTemperatureLowest = int.MaxValue;

		private bool hasAnyChipTemp;

		private string description;

		private string temperatureHeader;

		private string coin;

		private string speed;

		private readonly RevenueProfitPair revenueProfitPair;

		private string additional;

		/// <summary>
		/// This stays null until UpdateCustomExpressions is first called.
		/// </summary>
		private List<MergedLong> customExpressionSamples;
	}
}
