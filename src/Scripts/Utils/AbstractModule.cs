/*
 * Keeps one user-data object of type T in local storage and syncs it with a backend URL through a
 * queue of pending transaction strings. Init loads local state, merges any previous storage and
 * then starts sending. Transactions go out one at a time in first-in, first-out order, and each is
 * removed only after a successful reply. When the queue drains for the first time, the server's
 * copy is fetched once and replaces userData. Each successful reply and each failed send writes
 * userData and the queue back to local storage.
 */
using System;
using JsonFx.Json;

public abstract class AbstractModule<T> : IModule where T : IUserData, new()
{
	private ILocalStorage localStorageHandler;
	private IBackendHandler backendHandler;
	
	private Action<bool> initCallback;
	
	protected T userData;
	
	private ModuleTransaction pendingTransactionList = new ModuleTransaction();
	/// <summary>
	/// Non-null while a request is in flight. It blocks further sends, so only one transaction is
	/// outstanding at a time.
	/// </summary>
	private string sendingTransaction;
	
	private string moduleUrl;
	
	protected abstract T mergeWithOldData(T newData, T oldData);
	protected abstract string genereateModuleUrl(string userId, string userItemId);
	protected abstract T convertBackendResultToUserData(string body);
	protected abstract bool isOnline();
	
	/// <summary>
	/// Limits the remote fetch to once per instance.
	/// </summary>
	private bool isFirstStart = true;
	/// <summary>
	/// Transaction file name built from T, for example "InventoryTransaction" when T is named
	/// Inventory.
	/// </summary>
	private string transactionFilename = typeof(T).Name + "Transaction";
	
	public void Init(ILocalStorage localStorage, IBackendHandler backendHandler, ILocalStorage previousLocalStorage = null)
	{
		this.localStorageHandler = localStorage;
		this.backendHandler = backendHandler;
		
		// Load first
		loadLocally();
		
		if (backendHandler != null){
			moduleUrl = BackendURL.CreateFullUrl(genereateModuleUrl(backendHandler.GetUserID(), backendHandler.GetUserItemID()));
		}
		
		if (previousLocalStorage != null) {
			// The old storage is read with the same file names as the current one.
			userData = mergeWithOldData(userData, previousLocalStorage.LoadUserData<T>(string.Empty, true));
			pendingTransactionList.Merge(previousLocalStorage.LoadUserData<ModuleTransaction>(transactionFilename, true));
		}
		
		sendChangeToServer();
	}
	
	protected void addTransaction(string transaction)
	{
		pendingTransactionList.Add(transaction);
		sendChangeToServer();
	}
	
	protected void setTransaction(string transaction)
	{
		// Replaces every queued transaction with just this one.
		pendingTransactionList.Clear();
		pendingTransactionList.Add(transaction);
		sendChangeToServer();
	}
	
	protected void sendChangeToServer()
	{
		// Sends nothing while offline, without a backend, with an empty queue, or while a request
		// is in flight.
		if (!isOnline() || backendHandler == null || pendingTransactionList.IsEmpty() || !string.IsNullOrEmpty(sendingTransaction)){
			
			// Load remotely if not load yet
			if (isFirstStart && isOnline() && backendHandler != null && pendingTransactionList.IsEmpty() && string.IsNullOrEmpty(sendingTransaction)) {
				isFirstStart = false;
				loadRemotely();
			}
			
			return;
		}
		
		sendingTransaction = pendingTransactionList.First;
		backendHandler.MakeBackendRequest(moduleUrl, sendingCallback, sendingTransaction, IWWW2_HttpMethod.POST);
	}
	
	private void sendingCallback(BackendResult result)
	{
		if (result.Success){
			pendingTransactionList.Remove(sendingTransaction);
			sendingTransaction = null;
			saveLocally();
			
			if (!pendingTransactionList.IsEmpty()){
				sendChangeToServer();
			} else {
				// Load remotely if not load yet
				if (isFirstStart) {
					isFirstStart = false;
					loadRemotely();
				}
			}
		} else {
			// A failed transaction stays at the front of the queue and is retried on the next
			// sendChangeToServer call, such as the one made by the next addTransaction.
			sendingTransaction = null;
			saveLocally();	
		}
	}
	
	protected void loadRemotely()
	{	
		if (!isOnline() || backendHandler == null)
			return;
		
		backendHandler.MakeBackendRequest(moduleUrl, delegate(BackendResult result) {
			if (result.Success) {
				userData = convertBackendResultToUserData(result.Body);
				saveLocally();
			}
		});
	}
	
	protected void saveLocally()
	{
		localStorageHandler.SaveUserData(userData, string.Empty);
		localStorageHandler.SaveUserData(pendingTransactionList, transactionFilename);
	}
	
	protected void loadLocally()
	{
		userData = localStorageHandler.LoadUserData<T>(string.Empty, true);
		pendingTransactionList = localStorageHandler.LoadUserData<ModuleTransaction>(transactionFilename, true);
	}
}
