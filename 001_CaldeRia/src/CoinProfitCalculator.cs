using System;
using System.Collections.Generic;
using CaldeRia.Components;
using CaldeRia.Components.OnlineServices;
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Mining.Currency;

internal sealed class CoinProfitCalculator
{
	private readonly Dictionary<string, CoinAlgorithmCalc> calcByAlgorithm;

	public CoinProfitCalculator()
	{
		// When the gate fails the map stays null. After that, GetCalcByAlgorithm throws, because
		// ContainsKey is called on a null field.
		if (!ExecutionGate.bfs())
		{
			return;
		}
		// Each value is the object held in the persisted settings. The hashrate defaults written
		// below therefore land in those settings objects.
		this.calcByAlgorithm = new Dictionary<string, CoinAlgorithmCalc>
		{
			{
				StringLookup.cxm(-1533202400),
				PersistentConfig<ConfigData>.Data.CoinSettings.ScryptCalc
			},
			{
				StringLookup.cxm(-1533274147),
				PersistentConfig<ConfigData>.Data.CoinSettings.ScryptAN
			},
			{
				StringLookup.cxm(-1533274206),
				PersistentConfig<ConfigData>.Data.CoinSettings.ScryptJaneCalc
			},
			{
				StringLookup.cxm(-1533202352),
				PersistentConfig<ConfigData>.Data.CoinSettings.Sha256Calc
			},
			{
				StringLookup.cxm(-1533263111),
				PersistentConfig<ConfigData>.Data.CoinSettings.Sha3Calc
			},
			{
				StringLookup.cxm(-1533202408),
				PersistentConfig<ConfigData>.Data.CoinSettings.X11Calc
			},
			{
				StringLookup.cxm(-1533274302),
				PersistentConfig<ConfigData>.Data.CoinSettings.X13Calc
			},
			{
				StringLookup.cxm(-1533274292),
				PersistentConfig<ConfigData>.Data.CoinSettings.X14Calc
			},
			{
				StringLookup.cxm(-1533274314),
				PersistentConfig<ConfigData>.Data.CoinSettings.X15Calc
			},
			{
				StringLookup.cxm(-1533274336),
				PersistentConfig<ConfigData>.Data.CoinSettings.GroestlCalc
			},
			{
				StringLookup.cxm(-1533274322),
				PersistentConfig<ConfigData>.Data.CoinSettings.Nist5Calc
			},
			{
				StringLookup.cxm(-1533274342),
				PersistentConfig<ConfigData>.Data.CoinSettings.NeoScryptCalc
			},
			{
				StringLookup.cxm(-1533274358),
				PersistentConfig<ConfigData>.Data.CoinSettings.Lyra2ReCalc
			},
			{
				StringLookup.cxm(-1533274376),
				PersistentConfig<ConfigData>.Data.CoinSettings.QubitCalc
			},
			{
				StringLookup.cxm(-1533274396),
				PersistentConfig<ConfigData>.Data.CoinSettings.WhirlpoolXCalc
			},
			{
				StringLookup.cxm(-1533274409),
				PersistentConfig<ConfigData>.Data.CoinSettings.QuarkCalc
			},
			{
				StringLookup.cxm(-1533274429),
				PersistentConfig<ConfigData>.Data.CoinSettings.Lyra2REv2Calc
			},
			{
				StringLookup.cxm(-1533202359),
				PersistentConfig<ConfigData>.Data.CoinSettings.EthereumCalc
			},
			{
				StringLookup.cxm(-1533263050),
				PersistentConfig<ConfigData>.Data.CoinSettings.DecredCalc
			},
			{
				StringLookup.cxm(-1533263067),
				PersistentConfig<ConfigData>.Data.CoinSettings.Blake2bCalc
			},
			{
				StringLookup.cxm(-1533263085),
				PersistentConfig<ConfigData>.Data.CoinSettings.LbryCalc
			},
			{
				StringLookup.cxm(-1533202420),
				PersistentConfig<ConfigData>.Data.CoinSettings.EquihashCalc
			},
			{
				StringLookup.cxm(-1533201455),
				PersistentConfig<ConfigData>.Data.CoinSettings.CryptoNightCalc
			},
			{
				StringLookup.cxm(-1533263076),
				PersistentConfig<ConfigData>.Data.CoinSettings.PascalCalc
			},
			{
				StringLookup.cxm(-1533274284),
				PersistentConfig<ConfigData>.Data.CoinSettings.X11GostCalc
			},
			{
				StringLookup.cxm(-1533274264),
				PersistentConfig<ConfigData>.Data.CoinSettings.SkeinCalc
			},
			{
				StringLookup.cxm(-1533263093),
				PersistentConfig<ConfigData>.Data.CoinSettings.Blake2sCalc
			},
			{
				StringLookup.cxm(-1533274470),
				PersistentConfig<ConfigData>.Data.CoinSettings.C11Calc
			},
			{
				StringLookup.cxm(-1533274492),
				PersistentConfig<ConfigData>.Data.CoinSettings.Hmq1725Calc
			},
			{
				StringLookup.cxm(-1533274510),
				PersistentConfig<ConfigData>.Data.CoinSettings.SkunkhashCalc
			},
			{
				StringLookup.cxm(-1533274526),
				PersistentConfig<ConfigData>.Data.CoinSettings.MyriadGroestlCalc
			},
			{
				StringLookup.cxm(-1533274535),
				PersistentConfig<ConfigData>.Data.CoinSettings.X17Calc
			},
			{
				StringLookup.cxm(-1533274557),
				PersistentConfig<ConfigData>.Data.CoinSettings.Lyra2zCalc
			},
			{
				StringLookup.cxm(-1533274546),
				PersistentConfig<ConfigData>.Data.CoinSettings.TimetravelCalc
			},
			{
				StringLookup.cxm(-1533274591),
				PersistentConfig<ConfigData>.Data.CoinSettings.YescryptCalc
			},
			{
				StringLookup.cxm(-1533274578),
				PersistentConfig<ConfigData>.Data.CoinSettings.TribusCalc
			},
			{
				StringLookup.cxm(-1533274595),
				PersistentConfig<ConfigData>.Data.CoinSettings.XevanCalc
			},
			{
				StringLookup.cxm(-1533274615),
				PersistentConfig<ConfigData>.Data.CoinSettings.PhiCalc
			},
			{
				StringLookup.cxm(-1533275661),
				PersistentConfig<ConfigData>.Data.CoinSettings.CryptoNightV7Calc
			},
			{
				StringLookup.cxm(-1533275673),
				PersistentConfig<ConfigData>.Data.CoinSettings.M7mCalc
			},
			{
				StringLookup.cxm(-1533275685),
				PersistentConfig<ConfigData>.Data.CoinSettings.KeccakcCalc
			},
			{
				StringLookup.cxm(-1533275721),
				PersistentConfig<ConfigData>.Data.CoinSettings.BitcoreCalc
			},
			{
				StringLookup.cxm(-1533275739),
				PersistentConfig<ConfigData>.Data.CoinSettings.HsrCalc
			},
			{
				StringLookup.cxm(-1533275751),
				PersistentConfig<ConfigData>.Data.CoinSettings.X16rCalc
			}
		};
		using (Dictionary<string, CoinAlgorithmCalc>.Enumerator enumerator = this.calcByAlgorithm.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, CoinAlgorithmCalc> keyValuePair = enumerator.Current;
				// Only hashrates that are still undefined are filled from the algorithm defaults,
				// so user-set values are kept.
				if (keyValuePair.Value.IsUndefinedHashRate())
				{
					AlgorithmInfo algorithmInfo = AlgorithmManager.juf(keyValuePair.Key);
					keyValuePair.Value.HashRate = algorithmInfo.GetEffectiveHashrate();
					keyValuePair.Value.HashUnit = algorithmInfo.GetEffectiveMetric();
				}
			}
		}
	}

	/// <summary>
	/// Returns a <see cref="CoinAlgorithmCalc"/> for already known <paramref name="algorithmName"/>.
	/// </summary>
	/// <param name="algorithmName">
	/// A name of algorithm.
	/// </param>
	/// <returns>
	/// Class <see cref="CoinAlgorithmCalc"/>, or <see cref="CoinAlgorithmCalc.Unknown"/>.
	/// </returns>
	public CoinAlgorithmCalc GetCalcByAlgorithm(string algorithmName)
	{
		CoinAlgorithmCalc result = CoinAlgorithmCalc.Unknown;
		// A null, empty or unlisted name returns Unknown rather than throwing.
		if (!string.IsNullOrEmpty(algorithmName) && this.calcByAlgorithm.ContainsKey(algorithmName))
		{
			result = this.calcByAlgorithm[algorithmName];
		}
		return result;
	}

	public CoinStats ApplyBtcUsdPrice(CoinStats coinStats)
	{
		// This mutates the instance passed in and returns that same instance. PriceUSD is zero
		// until a BTC/USD rate has been stored.
		coinStats.PriceUSD = coinStats.PriceRelativeBtc * PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue;
		return coinStats;
	}

	/// <summary>
	/// Returns a <see cref="T:System.Double" /> representation of the
	/// approximate hashrate of the specified <see cref="T:CaldeRia.Infrastructure.Contracts.Miner.MinerBase" />.
	/// </summary>
	/// <param name="source">
	/// Instance of <see cref="T:CaldeRia.Infrastructure.Contracts.Miner.MinerBase" />.
	/// If the argument is NULL, then hashrate is assumed to be zero hash.
	/// </param>
	/// <returns>
	/// The 5-second hashrate reported by the miner, in hashes per second.
	/// </returns>
	public double GetHashRate5s(MinerBase source)
	{
		double result = 0.0;
		if (source != null && source.ValidateStatusUpdate())
		{
			// KHash5s is in kilohashes, so multiplying by 1000 gives hashes per second. Example:
			// 2.5 kH/s becomes 2500 H/s.
			result = source.StatusUpdate.MinerStatus.KHash5s * 1000.0;
		}
		return result;
	}

	/// <summary>
	/// Returns a <see cref="T:System.Double" /> representation of the
	/// approximate second hashrate of the specified <see cref="T:CaldeRia.Infrastructure.Contracts.Miner.MinerBase" />.
	/// </summary>
	/// <param name="source">
	/// Instance of <see cref="T:CaldeRia.Infrastructure.Contracts.Miner.MinerBase" />.
	/// If the argument is NULL, then hashrate is assumed to be zero hash.
	/// </param>
	/// <returns>
	/// The 5-second hashrate of the second algorithm reported by the miner, in hashes per second.
	/// </returns>
	public double GetSecondHashRate5s(MinerBase source)
	{
		double result = 0.0;
		if (source != null && source.ValidateStatusUpdate())
		{
			result = source.StatusUpdate.MinerStatus.SecondKHash5s * 1000.0;
		}
		return result;
	}

	/// <summary>
	/// Gets <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" /> for the specified currency or algorithm.
	/// </summary>
	/// <param name="coin">
	/// Class <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />.
	/// </param>
	/// <returns>
	/// Returns <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" />,
	/// or null if no information available.
	/// </returns>
	private CoinStats GetCoinStats(CoinBase coin)
	{
		CoinBase coinBase = coin;
		if (coinBase == null)
		{
			return null;
		}
		CoinStats coinStats = null;
		if (coinBase.Class != CoinClass.User)
		{
			coinStats = AppContext.jya().kar().kko(coinBase);
		}
		else
		{
			// User coins are matched by short name only. The first match wins, so duplicate short
			// names resolve to the earliest entry.
			UserCoin userCoin = AppContext.jya().jzd().kgf(true).Find((UserCoin item) => ((CoinBase)item).ShortName == coinBase.ShortName);
			if (userCoin != null)
			{
				coinStats = ((CoinBase)userCoin).ToCoinStats(null);
				if (((CoinBase)userCoin).ValueInBtc)
				{
					coinStats = this.ApplyBtcUsdPrice(coinStats);
				}
			}
		}
		// The override is applied last, on top of whichever statistics were found. It still runs
		// when none were found, and receives null as the base.
		if (coinBase.OverrideStats)
		{
			coinStats = coinBase.ToCoinStats(coinStats);
		}
		return coinStats;
	}

	/// <summary>
	/// Gets a value indicating whether profitability calculation is supported.
	/// </summary>
	/// <returns>Always true.</returns>
	public bool IsSupported()
	{
		return true;
	}

	/// <summary>
	/// Calculates profitability for the miner,
	/// takes into account type of currency, overrides, profit switching mode and extra parameters..
	/// </summary>
	/// <param name="minerBase">
	/// Class <see cref="T:CaldeRia.Infrastructure.Contracts.Miner.MinerBase" />.
	/// </param>
	/// <param name="coinOverride">
	/// Class <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />, main currency.
	/// </param>
	/// <param name="dualOverride">
	/// Class <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />, extra currency.
	/// </param>
	/// <returns>
	/// Value of profitability for the miner.
	/// </returns>
	public double GetCoinProfit(MinerBase minerBase, CoinBase coinOverride, CoinBase dualOverride)
	{
		bool hasDual = dualOverride != null && dualOverride.IsAny;
		// Pool estimates are tried only for algorithm-class coins, except one named algorithm, and
		// only when the primary pool maps to a service. Every other case uses coin statistics.
		if (coinOverride.Class == CoinClass.Algorithm && coinOverride.Algorithm != StringLookup.cxm(-1533198412))
		{
			MultiPoolService multiPoolService = new MultiPoolService();
			if (multiPoolService.GetServiceTypeForPool(minerBase.PrimaryAssumePool) != OnlineServiceType.NoService)
			{
				double dualProfit = 0.0;
				if (hasDual)
				{
					dualProfit = multiPoolService.GetEstimatedEarnings(minerBase, dualOverride.Algorithm, this.GetSecondHashRate5s(minerBase));
				}
				// The primary and dual estimates are each checked for -1 before they are added, so
				// a -1 from either of them makes the method fall through to the coin-stats path.
				double profit = multiPoolService.GetEstimatedEarnings(minerBase, coinOverride.Algorithm, this.GetHashRate5s(minerBase));
				if (profit != -1.0 && dualProfit != -1.0)
				{
					return profit + dualProfit;
				}
			}
		}
		CoinStats coinStats = this.GetCoinStats(coinOverride);
		if (coinStats != null)
		{
			double dualCoinProfit = 0.0;
			if (hasDual)
			{
				CoinStats dualCoinStats = this.GetCoinStats(dualOverride);
				if (dualCoinStats != null)
				{
					dualCoinProfit = this.CalcProfitInCurrency(this.GetSecondHashRate5s(minerBase), dualCoinStats);
				}
			}
			return this.CalcProfitInCurrency(this.GetHashRate5s(minerBase), coinStats) + dualCoinProfit;
		}
		// Missing statistics for the main coin give zero profit, even when dual statistics exist.
		return 0.0;
	}

	/// <summary>
	/// Returns profitability of the specified <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" /> instance in current currency at the specified <paramref name="hash" />.
	/// </summary>
	/// <param name="hash">
	/// Value of hashrate.
	/// </param>
	/// <param name="coinStats">
	/// Instance of <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" />.
	/// </param>
	/// <returns>
	/// Value of profitability in current currency.
	/// </returns>
	public double CalcProfitInCurrency(double hash, CoinStats coinStats)
	{
		double profit = 0.0;
		if (coinStats != null)
		{
			// Under DirectPrice, profit comes from a per-MH/s figure and bypasses the difficulty
			// and reward path entirely.
			if (coinStats.CoinValueType == CoinValueType.DirectPrice)
			{
				profit = this.CalcProfitPerMhs(hash, coinStats.ProfitPerMhs);
			}
			else
			{
				profit = this.CalcCoinsPerDay(coinStats.Difficulty, hash, coinStats.Reward, coinStats.Algorithm, coinStats.ShortName);
				if (coinStats.CoinValueType == CoinValueType.Profitability)
				{
					profit *= coinStats.ProfitFactor;
				}
				if (PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType == CurrencyType.BTC)
				{
					profit *= coinStats.PriceRelativeBtc;
				}
				else
				{
					// For coins priced in BTC, PriceUSD is rebuilt from the stored BTC/USD rate
					// before it is used, so a stale stored PriceUSD is ignored.
					if (coinStats.ValueInBtc)
					{
						coinStats = this.ApplyBtcUsdPrice(coinStats);
					}
					profit *= coinStats.PriceUSD;
				}
			}
		}
		return profit;
	}

	/// <summary>
	/// Returns profitability of the specified <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" /> instance in BTC currency at the specified <paramref name="hash" />.
	/// </summary>
	/// <param name="hash">
	/// Value of hashrate.
	/// </param>
	/// <param name="coinStats">
	/// Instance of <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" />.
	/// </param>
	/// <returns>
	/// Value of profitability in BTC currency.
	/// </returns>
	public double CalcProfitNative(double hash, CoinStats coinStats)
	{
		double profit = 0.0;
		if (coinStats != null)
		{
			if (coinStats.CoinValueType == CoinValueType.DirectPrice)
			{
				// Converts hashes per second to MH/s. Example: 5,000,000 H/s at 0.0002 per MH/s
				// gives 0.001.
				profit = coinStats.ProfitPerMhs * hash / 1000.0 / 1000.0;
			}
			else
			{
				profit = this.CalcCoinsPerDay(coinStats.Difficulty, hash, coinStats.Reward, coinStats.Algorithm, coinStats.ShortName);
				if (coinStats.CoinValueType == CoinValueType.Profitability)
				{
					profit *= coinStats.ProfitFactor;
				}
				if (coinStats.ValueInBtc)
				{
					profit *= coinStats.PriceRelativeBtc;
				}
				else
				{
					// Converts the USD value to BTC. When no positive BTC/USD rate is known it
					// returns 0 rather than dividing by zero.
					profit = ((PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue > 0.0) ? (profit * coinStats.PriceUSD / PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue) : 0.0);
				}
			}
		}
		return profit;
	}

	/// <summary>
	/// Converts profitability per megahash in BTC
	/// into profitability in the current currency for the specified <paramref name="hash" />.
	/// </summary>
	/// <param name="hash">
	/// Value of hashrate.
	/// </param>
	/// <param name="profitPerMhs">
	/// Value of profitability per megahash in BTC.
	/// </param>
	/// <returns>
	/// Value of profitability.
	/// </returns>
	public double CalcProfitPerMhs(double hash, double profitPerMhs)
	{
		// Example: 20,000,000 H/s at 0.00005 BTC per MH/s gives 0.001 BTC. For non-BTC currencies
		// this is then scaled by the BTC/USD rate.
		double profit = hash / 1000.0 / 1000.0 * profitPerMhs;
		if (PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType != CurrencyType.BTC)
		{
			profit *= PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue;
		}
		return profit;
	}

	/// <summary>
	/// Returns string representation of the value of the specified <paramref name="amount" /> of the coin in current currency.
	/// </summary>
	public string FormatCoinProfit(CoinBase coin, double amount)
	{
		double value = this.GetCoinProfitInCurrency(coin, amount);
		// -1 is the marker for missing statistics, so an empty string is shown instead of a price.
		if (value != -1.0)
		{
			return this.FormatAmount(value, PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType, false);
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the value of the specified <paramref name="amount" /> of the coin in current currency.
	/// </summary>
	/// <param name="coin">
	/// Instance of <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />.
	/// </param>
	/// <param name="amount">
	/// The amount of the coin.
	/// </param>
	/// <returns>
	/// Value in current currency, or -1 if no information available.
	/// </returns>
	public double GetCoinProfitInCurrency(CoinBase coin, double amount)
	{
		CoinStats coinStats = this.GetCoinStats(coin);
		if (coinStats != null)
		{
			if (PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType == CurrencyType.BTC)
			{
				return coinStats.PriceRelativeBtc * amount;
			}
			// Overridden BTC-valued coins of unknown value type get their USD value from the
			// stored BTC rate instead of PriceUSD.
			if (coin.OverrideStats && coinStats.CoinValueType == CoinValueType.Unknown && coinStats.ValueInBtc)
			{
				return PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue * coinStats.PriceRelativeBtc * amount;
			}
			return coinStats.PriceUSD * amount;
		}
		return -1.0;
	}

	/// <summary>
	/// Returns the value of the specified <paramref name="amount" /> of the coin in BTC.
	/// </summary>
	/// <param name="coin">
	/// Instance of <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />.
	/// </param>
	/// <param name="amount">
	/// The amount of the coin.
	/// </param>
	/// <returns>
	/// Value in BTC, or -1 if no information available.
	/// </returns>
	public double GetCoinValueInBtc(CoinBase coin, double amount)
	{
		CoinStats coinStats = this.GetCoinStats(coin);
		if (coinStats != null)
		{
			return coinStats.PriceRelativeBtc * amount;
		}
		return -1.0;
	}

	/// <summary>
	/// Returns string representation of the specified value in current currency.
	/// </summary>
	/// <returns>
	/// String representation of profitability.
	/// </returns>
	public string FormatCurrency(double value, bool useBtcSource)
	{
		return this.FormatAmount(value, PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType, useBtcSource);
	}

	/// <summary>
	/// Returns string representation of the BTC exchange rate in current currency, or in USD if the current currency is BTC.
	/// </summary>
	/// <returns>
	/// String representation of the exchange rate.
	/// </returns>
	public string FormatBtcUsdRate()
	{
		CurrencyType currencyType = PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType;
		if (currencyType == CurrencyType.BTC)
		{
			currencyType = CurrencyType.USD;
		}
		return this.FormatAmount(PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue, currencyType, false);
	}

	/// <summary>
	/// Returns string representation of the price of the specified coin in current currency, or in USD if the current currency is BTC.
	/// </summary>
	/// <returns>
	/// String representation of the price.
	/// </returns>
	public string FormatCoinPrice(CoinBase coin, bool useCurrentPrice)
	{
		CurrencyType currencyType = PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType;
		if (currencyType == CurrencyType.BTC)
		{
			currencyType = CurrencyType.USD;
		}
		double priceInBtc = 0.0;
		if (coin != null)
		{
			CoinStats coinStats = this.GetCoinStats(coin);
			if (coinStats != null)
			{
				// A current price of zero counts as unavailable and falls back to
				// PriceRelativeBtc.
				if (useCurrentPrice && coinStats.PriceRelativeBtcCurrent != 0.0)
				{
					priceInBtc = coinStats.PriceRelativeBtcCurrent;
				}
				else
				{
					priceInBtc = coinStats.PriceRelativeBtc;
				}
			}
		}
		// The display value is always BTC price times BTC/USD rate, even though the target
		// currency may differ.
		return this.FormatAmount(PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue * priceInBtc, currencyType, false);
	}

	/// <summary>
	/// Returns string representation of the specified value in the given currency.
	/// </summary>
	/// <returns>
	/// String representation of the value.
	/// </returns>
	public string FormatAmount(double value, CurrencyType currencyType, bool useBtcSource)
	{
		if (currencyType == CurrencyType.BTC)
		{
			return this.FormatBtcValue(value) + StringLookup.cxm(-1533273330);
		}
		if (currencyType == CurrencyType.Custom)
		{
			// Custom currency skips ConvertAmount. The value is multiplied by the configured
			// custom factor only, so useBtcSource has no effect here.
			string text = this.FormatCurrencyValue(value * PersistentConfig<ConfigData>.Data.CoinSettings.CustomCurrencyValue, currencyType);
			if (text.Contains(StringLookup.cxm(-1533224197)))
			{
				return StringLookup.cxm(-1533153393);
			}
			if (PersistentConfig<ConfigData>.Data.CoinSettings.CustomCurrencyNamePrefix)
			{
				return PersistentConfig<ConfigData>.Data.CoinSettings.CustomCurrencyName + text;
			}
			return text + PersistentConfig<ConfigData>.Data.CoinSettings.CustomCurrencyName;
		}
		else
		{
			// The value is converted first, and the symbol position is then chosen from the
			// currency unit as a prefix or suffix.
			value = this.ConvertAmount(value, currencyType, useBtcSource);
			string text2 = this.FormatCurrencyValue(value, currencyType);
			CurrencyUnit currencyUnit = CurrencyHelper.fjz(currencyType);
			if (currencyUnit.bin())
			{
				return currencyUnit.bil() + text2;
			}
			return text2 + currencyUnit.bil();
		}
	}

	/// <summary>
	/// Returns string representation of a value in BTC currency in the following way.
	/// If <paramref name="profitability" /> is zero or at least 0.001, it is formatted with 4 decimals.
	/// If <paramref name="profitability" /> is at least 0.00001, it is formatted with 6 decimals.
	/// Otherwise it is formatted with 8 decimals.
	/// </summary>
	/// <param name="profitability">
	/// Value of profitability.
	/// </param>
	/// <returns>
	/// String representation of the specified <paramref name="profitability" />.
	/// </returns>
	private string FormatBtcValue(double profitability)
	{
		// Smaller BTC amounts get more decimals so they do not round to zero. Example: 0.00002
		// shows 6 decimals and 0.0000005 shows 8.
		if (profitability == 0.0 || profitability >= 0.001)
		{
			return FormatHelper.FormatValueDec(profitability, 4);
		}
		if (profitability >= 1E-05)
		{
			return FormatHelper.FormatValueDec(profitability, 6);
		}
		return FormatHelper.FormatValueDec(profitability, 8);
	}

	private string FormatCurrencyValue(double value, CurrencyType currencyType)
	{
		if (CurrencyHelper.fka(currencyType))
		{
			// Amounts below 0.01 that are not zero get 6 decimals instead of 2. Negative values
			// also take this branch.
			if (value == 0.0 || value >= 0.01)
			{
				return FormatHelper.FormatValueDec2(value);
			}
			return FormatHelper.FormatValueDec(value, 6);
		}
		else
		{
			double num = value;
			string format = StringLookup.cxm(-1533224219);
			return string.Format(format, num);
		}
	}

	/// <summary>
	/// Converts the specified <paramref name="value" /> into the current currency
	/// according to the current profitability settings.
	/// </summary>
	/// <param name="value">
	/// The value to convert.
	/// </param>
	/// <param name="useBtcSource">
	/// <code>true</code> if value is expected in BTC; or <code>false</code> otherwise.
	/// </param>
	/// <returns>
	/// The value of converted <paramref name="value" />.
	/// </returns>
	public double ConvertToCurrency(double value, bool useBtcSource)
	{
		return this.ConvertAmount(value, PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType, useBtcSource);
	}

	/// <summary>
	/// Converts the specified <paramref name="value" /> into the given <paramref name="metric" />.
	/// </summary>
	/// <param name="value">
	/// The value to convert.
	/// </param>
	/// <param name="metric">
	/// Instance of <see cref="T:CaldeRia.Entities.Settings.CurrencyType" />.
	/// </param>
	/// <param name="useBtcSource">
	/// <code>true</code> if value is expected in BTC metric,
	/// which easily converted into other profitability settings;
	/// or <code>false</code> otherwise.
	/// </param>
	/// <returns>
	/// The converted value.
	/// </returns>
	private double ConvertAmount(double value, CurrencyType metric, bool useBtcSource)
	{
		CurrencyHelper.fjz(metric);
		double rate = 0.0;
		// BTC values are returned unchanged and useBtcSource is ignored for them.
		if (metric == CurrencyType.BTC)
		{
			return value;
		}
		if (metric == CurrencyType.USD)
		{
			rate = 1.0;
		}
		else if (PersistentConfig<ConfigData>.Data.CoinSettings.ExchangeRates.ContainsKey(metric))
		{
			rate = PersistentConfig<ConfigData>.Data.CoinSettings.ExchangeRates[metric];
		}
		if (useBtcSource)
		{
			// The value is turned into USD first, and rate then converts USD to the target.
			// Example: 0.01 BTC at 40000 USD with rate 0.9 gives 360.
			value *= PersistentConfig<ConfigData>.Data.CoinSettings.LastBtcUsdValue;
		}
		return value * rate;
	}

	/// <summary>
	/// Returns the shortened string representation of the profitability unit.
	/// </summary>
	/// <returns>
	/// String representation of profitability unit.
	/// </returns>
	public string GetCurrencyLabel()
	{
		if (PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType == CurrencyType.BTC)
		{
			return StringLookup.cxm(-1533202330);
		}
		if (PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType == CurrencyType.Custom)
		{
			return PersistentConfig<ConfigData>.Data.CoinSettings.CustomCurrencyName;
		}
		return CurrencyHelper.fjz(PersistentConfig<ConfigData>.Data.CoinSettings.CurrencyType).bil();
	}

	/// <summary>
	/// Calculates monthly profitability for the miner,
	/// takes into account type of currency, overrides, profit switching mode and extra parameters..
	/// </summary>
	/// <param name="minerBase">
	/// Class <see cref="T:CaldeRia.Infrastructure.Contracts.Miner.MinerBase" />.
	/// </param>
	/// <param name="coinOverride">
	/// Class <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />, main currency.
	/// </param>
	/// <param name="dualOverride">
	/// Class <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />, extra currency.
	/// </param>
	/// <returns>
	/// Value of monthly profitability for the miner.
	/// </returns>
	public double GetMonthlyCoinProfit(MinerBase minerBase, CoinBase coinOverride, CoinBase dualOverride)
	{
		// The monthly figure uses 30.3 days of daily profit, the same factor as the other monthly
		// methods.
		return this.GetCoinProfit(minerBase, coinOverride, dualOverride) * 30.3;
	}

	/// <summary>
	/// Calculates monthly profitability for the <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" />.
	/// </summary>
	/// <returns>
	/// Value of monthly profitability for the <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinStats" />.
	/// </returns>
	public double GetMonthlyProfitFromStats(double hash, CoinStats coinStats)
	{
		return this.CalcProfitInCurrency(hash, coinStats) * 30.3;
	}

	/// <summary>
	/// Returns string representation of monthly profitability in current currency.
	/// </summary>
	/// <param name="minerBase">
	/// Class <see cref="T:CaldeRia.Infrastructure.Contracts.Miner.MinerBase" />.
	/// </param>
	/// <param name="coinOverride">
	/// Class <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />, main currency.
	/// </param>
	/// <param name="dualOverride">
	/// Class <see cref="T:CaldeRia.Infrastructure.Components.Currency.CoinBase" />, extra currency.
	/// </param>
	/// <returns>
	/// String representation of monthly profitability.
	/// </returns>
	public string FormatMonthlyProfit(MinerBase minerBase, CoinBase coinOverride, CoinBase dualOverride)
	{
		return this.FormatCurrency(this.GetMonthlyCoinProfit(minerBase, coinOverride, dualOverride), false);
	}

	/// <summary>
	/// Converts hashrate and coin statistics into profitability.
	/// </summary>
	/// <param name="difficulty">
	/// Difficulty of the coin.
	/// </param>
	/// <param name="hash">
	/// Value of hashrate.
	/// </param>
	/// <param name="reward">
	/// The reward value for solved block.
	/// </param>
	/// <param name="algorithm">
	/// Name of algorithm used by coin.
	/// </param>
	/// <param name="shortName">
	/// Short name of the coin, used to select the Equihash variant.
	/// </param>
	/// <returns>
	/// Value of profitability, in coin currency.
	/// </returns>
	private double CalcCoinsPerDay(double difficulty, double hash, double reward, string algorithm, string shortName)
	{
		// Zero difficulty would divide by zero in every formula below, so it yields no coins
		// instead of infinity or NaN.
		if (difficulty == 0.0)
		{
			return 0.0;
		}
		// These three algorithms use hash / difficulty directly, with no power-of-two scaling.
		// Only one of them gets a 0.97 factor.
		if (algorithm == StringLookup.cxm(-1533202359) || algorithm == StringLookup.cxm(-1533263067) || algorithm == StringLookup.cxm(-1533201455))
		{
			double factor = (algorithm == StringLookup.cxm(-1533202359)) ? 0.97 : 1.0;
			return hash / difficulty * reward * factor * 86400.0;
		}
		if (algorithm == StringLookup.cxm(-1533202420))
		{
			int exponent = 13;
			if (shortName == StringLookup.cxm(-1533224240))
			{
				exponent = 1;
			}
			else if (shortName == StringLookup.cxm(-1533224227))
			{
				exponent = 4;
			}
			// The general formula is coins per day = hash * 86400 * reward / (difficulty *
			// 2^exponent). The exponent is 13 by default and 1 or 4 for two specific coins.
			// Example: difficulty 1000, hash 100, reward 10, exponent 13 gives 100 * 86400 * 10 /
			// 8192000 ≈ 10.55 coins per day.
			return 1.0 / (difficulty * Math.Pow(2.0, (double)exponent) / hash / 86400.0) * reward;
		}
		if (algorithm == StringLookup.cxm(-1533274409))
		{
			// This algorithm scales difficulty by 2^24 instead of 2^32, so the same difficulty
			// yields 256 times more coins than the default.
			return 1.0 / (difficulty * Math.Pow(2.0, 24.0) / hash / 86400.0) * reward;
		}
		// This is the default for every other algorithm, with 2^32 per difficulty unit. Example:
		// difficulty 1, hash 2^32 / 86400 and reward 50 gives 50 coins per day.
		return 1.0 / (difficulty * Math.Pow(2.0, 32.0) / hash / 86400.0) * reward;
	}

	/// <summary>
	/// Converts value of profitability from current currency to monthly.
	/// </summary>
	/// <returns>
	/// Value of monthly profitability.
	/// </returns>
	public double ToMonthlyProfit(double value)
	{
		return value * 30.3;
	}
}
