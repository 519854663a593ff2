/// <summary>
/// gold pack bought in a market
/// </summary>
public interface IGoldItem
{
	int CurrencyAmount { get; }
}
