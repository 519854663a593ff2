using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// asks and sends items between friends through the social network's requests; the server keeps the
/// requests until the receiver accepts them
/// </summary>
public class RequestCenter
{
	private class RequestRecord : IJsonSerializable
	{
		public string requestId;
		public Request.RequestActionType actionType;
		public Request.ItemType itemType;
		public int levelId;
		public string[] to;

		public string ToJson()
		{
			return JsonWriter.Serialize(this);
		}
	}

	private class AcceptRecord : IJsonSerializable
	{
		public string[] requestIds;

		public string ToJson()
		{
			return JsonWriter.Serialize(this);
		}
	}

	private class MessagesResult
	{
		public Request[] requests;
	}

	private readonly ISocialHelper socialHelper;
	private readonly IBackendHandler backendHandler;

	public RequestCenter(ISocialHelper socialHelper, IBackendHandler backendHandler)
	{
		this.socialHelper = socialHelper;
		this.backendHandler = backendHandler;
	}

	public void AskFromFriend(Request.ItemType itemType, Action<bool> callback, int levelId = 0)
	{
		socialHelper.AskItem(getMessage(itemType, Request.RequestActionType.Asked), getItemId(itemType), (success, requestId, to) => {
			recordRequest(success, requestId, to, Request.RequestActionType.Asked, itemType, levelId, callback);
		}, getTitle(itemType));
	}

	public void SendToFriend(Request.ItemType itemType, Action<bool> callback, int levelId = 0, string[] to = null)
	{
		socialHelper.SendItem(getMessage(itemType, Request.RequestActionType.Send), getItemId(itemType), to, (success, requestId, recipients) => {
			recordRequest(success, requestId, recipients, Request.RequestActionType.Send, itemType, levelId, callback);
		}, getTitle(itemType));
	}

	public void GetMessage(Action<List<Request>> callback)
	{
		if (backendHandler == null)
		{
			callback(new List<Request>());
			return;
		}

		backendHandler.MakeBackendRequest(string.Format(BackendURL.Requests, backendHandler.GetUserID()), result => {
			List<Request> requests = new List<Request>();
			if (result.Success)
			{
				try
				{
					MessagesResult messages = JsonReader.Deserialize<MessagesResult>(result.Body);
					if (messages != null && messages.requests != null)
					{
						requests.AddRange(messages.requests);
					}
				}
				catch (Exception e)
				{
					Debug.LogError("RequestCenter | bad messages: " + e.Message);
				}
			}
			callback(requests);
		});
	}

	// Takes the items friends sent
	public void AcceptSendRequest(List<Request> requests, Action<bool> callback)
	{
		acceptRequests(requests, callback);
	}

	// Sends the asked items back to the friends who asked, then closes their requests
	public void AcceptAskRequest(List<Request> requests, Action<bool> callback)
	{
		List<IGrouping<Request.ItemType, Request>> byItem = requests.GroupBy(r => r.levelId).SelectMany(g => g.GroupBy(r => r.itemType)).ToList();
		sendAskedItems(byItem, 0, requests, callback);
	}

	private void sendAskedItems(List<IGrouping<Request.ItemType, Request>> byItem, int index, List<Request> requests, Action<bool> callback)
	{
		if (index >= byItem.Count)
		{
			acceptRequests(requests, callback);
			return;
		}

		IGrouping<Request.ItemType, Request> group = byItem[index];
		string[] askers = group.Select(r => r.fromSocialId).Distinct().ToArray();
		int levelId = group.First().levelId;
		SendToFriend(group.Key, success => {
			if (!success)
			{
				callback(false);
				return;
			}
			sendAskedItems(byItem, index + 1, requests, callback);
		}, levelId, askers);
	}

	private void acceptRequests(List<Request> requests, Action<bool> callback)
	{
		if (requests == null || requests.Count == 0)
		{
			callback(true);
			return;
		}
		if (backendHandler == null)
		{
			callback(false);
			return;
		}

		AcceptRecord record = new AcceptRecord();
		record.requestIds = requests.Select(r => r.requestId).ToArray();
		backendHandler.MakeBackendRequest(string.Format(BackendURL.AcceptRequests, backendHandler.GetUserID()), result => {
			if (result.Success)
			{
				foreach (string requestId in record.requestIds)
				{
					socialHelper.DeleteRequest(requestId);
				}
			}
			callback(result.Success);
		}, record, IWWW2_HttpMethod.POST);
	}

	private void recordRequest(bool success, string requestId, string[] to, Request.RequestActionType actionType, Request.ItemType itemType, int levelId, Action<bool> callback)
	{
		if (!success || backendHandler == null || to == null || to.Length == 0)
		{
			callback(false);
			return;
		}

		RequestRecord record = new RequestRecord();
		record.requestId = requestId;
		record.actionType = actionType;
		record.itemType = itemType;
		record.levelId = levelId;
		record.to = to;
		backendHandler.MakeBackendRequest(string.Format(BackendURL.Requests, backendHandler.GetUserID()), result => {
			callback(result.Success);
		}, record, IWWW2_HttpMethod.POST);
	}

	private static string getItemId(Request.ItemType itemType)
	{
		return itemType == Request.ItemType.Heart ? "heart" : "map_piece";
	}

	private static string getTitle(Request.ItemType itemType)
	{
		return itemType == Request.ItemType.Heart ? "Hearts" : "Map pieces";
	}

	private static string getMessage(Request.ItemType itemType, Request.RequestActionType actionType)
	{
		string item = itemType == Request.ItemType.Heart ? "a heart" : "a map piece";
		return actionType == Request.RequestActionType.Send ? "Here is " + item + " for you!" : "Could you send me " + item + "?";
	}
}
