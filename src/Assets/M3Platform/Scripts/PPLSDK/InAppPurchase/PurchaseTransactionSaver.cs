/*
 * Sends one queued BuyGold transaction to the purchase verify endpoint and reports to the worker
 * whether it may be removed from the queue. The URL is PurchaseVerify formatted with args, and the
 * stored HTTP method is used.
 */
using System;

/// <summary>
/// saves purchase data to the server
/// </summary>
class PurchaseTransactionSaver
{
    private readonly string json;
    private readonly Action<bool> callback;
    private IBackendHandler backendHandler;
    private string ServerCallURL;
	private IWWW2_HttpMethod httpMethod;
	private string[] args;
	
	public PurchaseTransactionSaver(IBackendHandler backendHandler, string json, Action<bool> callback, IWWW2_HttpMethod httpMethod, params string[] args)
	{
        this.backendHandler = backendHandler;

		// Every "-1" in the body, such as the default userItemId, is replaced with the id from
		// GetUserItemID.
		this.json = json.Replace("-1", backendHandler.GetUserItemID());
		this.callback = callback;
		this.httpMethod = httpMethod;
		this.args = args;
		
		if (this.args == null)
		{
			this.args = new string[] {};
		}
		
		ServerCallURL = BackendURL.PurchaseVerify;
	}
	
	public void saveToServer()
	{
        // args fill the format slots of PurchaseVerify, so Facebook purchases place their request
        // id there.
        backendHandler.MakeBackendRequest(String.Format(ServerCallURL, args), backendCallback, json, httpMethod);
	}

    /// <summary>
    /// backend request callback function
    /// </summary>
    /// <param name="result">BackendResult</param>
    private void backendCallback(BackendResult result)
    {
        // Apart from status 400, the result's own Success flag decides whether the entry is
        // removed.
        bool success = result.Success;

        if ((int)result.StatusCode == 400)
        {
            //Status 400 means duplicate purchase
            success = true;
        }
        
        callback(success);
    }
}
