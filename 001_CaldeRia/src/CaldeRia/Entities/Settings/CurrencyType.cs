/*
 * Currencies for showing values. Each member carries a StringValue label made of the code and the
 * currency's name.
 */
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Entities.Settings {
	public enum CurrencyType {
		/// <summary>
		/// Numbers follow declaration order, not the alphabet: NOK is 13, INR 14, USD 21. Inserting
		/// a member shifts every later value.
		/// </summary>
		[StringValue("AUD - Australian Dollar")]   AUD,
		[StringValue("CAD - Canadian Dollar")]     CAD,
		[StringValue("CHF - Swiss Franc")]         CHF,
		[StringValue("CNY - Chinese Yuan Renminbi")]CNY,
		[StringValue("CZK - Czech koruna")]         CZK,
		[StringValue("DKK - Danish Krone")]        DKK,
		[StringValue("EUR - Euro")]                EUR,
		[StringValue("GBP - British Pound")]       GBP,
		[StringValue("HKD - Hong Kong Dollar")]    HKD,
		[StringValue("IDR - Indonesian Rupiah")]   IDR,
		[StringValue("KRW - South Korean won")]    KRW,
		[StringValue("MYR - Malaysian ringgit")]   MYR,
		[StringValue("NZD - New Zealand Dollar")]  NZD,
		[StringValue("NOK - Norwegian Krone")]     NOK,
		[StringValue("INR - Indian rupee")]        INR,
		[StringValue("JPY - Japanese Yen")]        JPY,
		[StringValue("PHP - Philippine Peso")]     PHP,
		[StringValue("RUB - Russian ruble")]       RUB,
		[StringValue("SEK - Swedish Krone")]       SEK,
		[StringValue("THB - Thai baht")]           THB,
		[StringValue("TRY - Turkish lira")]        TRY,
		[StringValue("USD - United States Dollar")]USD,
		[StringValue("VND - Vietnamese dong")]     VND,
		[StringValue("ZAR - South African Rand")]  ZAR,
		/// <summary>
		/// BTC, value 24, is the only member whose label names a cryptocurrency rather than a
		/// national currency.
		/// </summary>
		[StringValue("BTC - Bitcoin")]           BTC,
		/// <summary>
		/// Last member, value 25; its label is the bare word Custom, with no code prefix.
		/// </summary>
		[StringValue("Custom")]                    Custom,
	}
}
