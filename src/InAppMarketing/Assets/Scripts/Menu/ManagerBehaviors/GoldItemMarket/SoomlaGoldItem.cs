/// <summary>
/// Read-only record of one completed gold purchase, holding the currency amount granted, the store
/// product id, the order id and the price, all set once by the constructor.
/// </summary>
public class SoomlaGoldItem : IGoldItem
{
	public SoomlaGoldItem (int currencyAmount, string productId, string orderId, double price)
	{
		this.Price = price;
		this.ProductId = productId;
		this.OrderId = orderId;		
		this.CurrencyAmount = currencyAmount;
	}
	
	public int CurrencyAmount
	{
		get;
		private set;
	}
	
	public string ProductId
	{
		get;
		private set;
	}
	
	public string OrderId
	{
		get;
		private set;
	}
	
	public double Price
	{
		get;
		private set;
	}
}
