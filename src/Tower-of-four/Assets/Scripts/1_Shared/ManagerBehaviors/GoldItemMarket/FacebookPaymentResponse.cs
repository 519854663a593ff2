/*
 * Payment dialog result as read by FacebookGoldMarket. The parsing constructor requires all seven
 * keys, because the dictionary indexer throws on a missing one. It keeps every value as a string,
 * numbers included.
 */
using System.Collections.Generic;

public class FacebookPaymentResponse
{
	public string payment_id ;
	public string amount;
	public string currency;
	public string quantity;
	public string request_id;
	public string status;
	public string signed_request;
	
	public FacebookPaymentResponse() {}

	public FacebookPaymentResponse (object jsonObject) 
	{
		Dictionary<string, object> result = jsonObject as Dictionary<string, object>;
		payment_id = result ["payment_id"].ToString ();
		amount = result ["amount"].ToString ();
		currency = result ["currency"].ToString ();
		quantity = result ["quantity"].ToString ();
		request_id = result ["request_id"].ToString ();
		status = result ["status"].ToString ();
		signed_request = result ["signed_request"].ToString ();
	}

}
