/*
 * Requests the player's items (gold, tickets and times) from the backend and passes the
 * deserialized PlayerItems to one callback. Each call to loadPlayerItems replaces the stored
 * callback.
 */
using System;

/// <summary>
/// load player items like gold, ticket
/// </summary>
public class PlayerItemsLoader
{
	private Action<PlayerItems> callback;

	private string ServerCallURL;
	
	private IBackendHandler backendHandler = null;

	public PlayerItemsLoader(IBackendHandler backendHandler)
	{
		this.backendHandler = backendHandler;
		ServerCallURL = BackendURL.GetUserItems;
	}
	
	/// <summary>
	/// loads player item from server
	/// </summary>
	public void loadPlayerItems(Action<PlayerItems> callback)
	{
		this.callback = callback;
		
		// The URL is rebuilt here with the current user item id, replacing the unformatted value
		// set in the constructor.
		ServerCallURL = string.Format(BackendURL.GetUserItems, backendHandler.GetUserItemID());
		backendHandler.MakeBackendRequest(ServerCallURL, backendCallback);
	}
	
	/// <summary>
	/// Callers receive null on any failed request and must handle it.
	/// </summary>
	private void backendCallback(BackendResult result)
	{
		if (result.Success)
		{
			PlayerItems items = JsonFx.Json.JsonReader.Deserialize<PlayerItems>(result.Body);
			callback(items);
		}
		else
		{
			callback(null);
		}
	}
}
