/*
 * Request body for a backend order, holding the user item id and product id and serialized as JSON
 * by JsonFx.
 */
using JsonFx.Json;

public class FacebookOrderRequest : IJsonSerializable
{
	public int userItemId;
	public string productId ;
	
	public FacebookOrderRequest(int userItemId ,string productId) 
	{
		this.userItemId = userItemId;
		this.productId = productId;
	}

	public string ToJson ()
	{
		return JsonWriter.Serialize (this);
	}
}
