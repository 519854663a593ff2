/*
 * Holds the Facebook user's currency settings, and the defaults describe USD at an exchange rate
 * of 1. The parsing constructor expects a currency object holding all four keys, because a missing
 * key makes the dictionary indexer throw.
 */
using System.Collections.Generic;

public class FacebookCurrency {
	public string user_currency = "USD";
	public int currency_offset = 100;
	public double usd_exchange = 1;
	public double usd_exchange_inverse = 1;
		
	public FacebookCurrency () {

	}
	
	public FacebookCurrency (object jsonObject) {
		Dictionary<string, object> dictionary = (Dictionary<string, object>) jsonObject;
		Dictionary<string, object> currency = (Dictionary<string, object>) dictionary["currency"];
		currency_offset = int.Parse(currency["currency_offset"].ToString());
		usd_exchange = double.Parse(currency["usd_exchange"].ToString());
		usd_exchange_inverse = double.Parse(currency["usd_exchange_inverse"].ToString());
		user_currency = currency["user_currency"].ToString();
	}
}
