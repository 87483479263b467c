/*
 * Lists the four coin-statistics providers that can be chosen for coin data.
 */
namespace CaldeRia.Components.CoinStatServices
{
	public enum CoinStatProvider
	{
        WhatToMine,
        CoinChoose,
        CoinWarz,
        WhatMine,
    }
}
