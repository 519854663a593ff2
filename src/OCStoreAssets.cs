/*
 * Declares three gold packs for the Soomla store, each granting a fixed amount of gold through a
 * market purchase at a set price.
 */
using UnityEngine;
using Soomla.Store;

public class OCStoreAssets : IStoreAssets {
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {
			new VirtualCurrencyPack("10 Gold", "", "gold_10", 10, "gold", new PurchaseWithMarket("com.diggycubes.gold10", 0.99)),
			new VirtualCurrencyPack("55 Gold", "", "gold_55", 55, "gold", new PurchaseWithMarket("com.diggycubes.gold55", 4.99)),
			new VirtualCurrencyPack("120 Gold", "", "gold_120", 120, "gold", new PurchaseWithMarket("com.diggycubes.gold120", 9.99))
		};
	}
}
