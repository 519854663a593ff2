/// <summary>
/// kind of gold transaction sent to the server
/// </summary>
public enum GoldTransactionType
{
	SpendGold,
	SpendGoldByAmount,
	BuyGold
}
