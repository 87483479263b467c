/*
 * Lists the two exchange providers that can be chosen, Coinbase and Bitstamp.
 */
namespace CaldeRia.Components.BtcExchangeServices
{

	public enum BtcExchangeProvider
	{
        Coinbase,
        Bitstamp,
	}
}
