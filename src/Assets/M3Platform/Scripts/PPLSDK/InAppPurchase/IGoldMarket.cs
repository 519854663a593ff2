using System;

/// <summary>
/// market selling gold packs
/// </summary>
public interface IGoldMarket
{
	void AddOnPurchase(Action<IGoldItem> func);

	void RemoveOnPurchase(Action<IGoldItem> func);

	void Destroy();
}
