/// <summary>
/// Builds the JSON body for a gachapon draw request: the requested types wrapped in an object with
/// a single types field. For example, ["rare"] becomes {"types":["rare"]}.
/// </summary>
public class GachaponTransactionData : IJsonSerializable
{
	private readonly DrawGachaponTransactionData drawGachaponTransactionData;
	
	public GachaponTransactionData(string[] types) 
	{
		this.drawGachaponTransactionData = new DrawGachaponTransactionData(types);
	}
	
	public string ToJson() 
	{
        if(this.drawGachaponTransactionData != null) 
            return JsonFx.Json.JsonWriter.Serialize(this.drawGachaponTransactionData);
        return null;
    }
	
	private class DrawGachaponTransactionData 
	{
		public string[] types;
		
		public DrawGachaponTransactionData(string[] pTypes)
		{
			this.types = pTypes;
		}
	}
}
