public class GachaponData
{
	public string gachaponId = string.Empty;
	public int gachaponLevel = 1;
	public int maxGachaponLevel = 5;
	public string gachaponType = "common";
}
