using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

namespace NorneRel.Data
{
    // Sends the storage's pending values to the server and brings the server's values back
    public class SyncController
    {
        private class DataBody : IJsonSerializable
        {
            public Dictionary<string, string> data = new Dictionary<string, string>();

            public string ToJson()
            {
                return JsonWriter.Serialize(this);
            }
        }

        private readonly DataStorage storage;
        private readonly IBackendHandler backendHandler;
        private bool isPushing;

        public SyncController(DataStorage storage, IBackendHandler backendHandler)
        {
            this.storage = storage;
            this.backendHandler = backendHandler;
        }

        public DataStorage Storage
        {
            get { return storage; }
        }

        public void Pull(Action<Dictionary<string, string>> onPulled)
        {
            if (backendHandler == null)
            {
                return;
            }

            backendHandler.MakeBackendRequest(string.Format(BackendURL.UserData, backendHandler.GetUserID()), delegate(BackendResult result) {
                if (!result.Success)
                {
                    Debug.LogWarning("SyncController.Pull | server data not available, using local data");
                    return;
                }

                DataBody body = null;
                try
                {
                    body = JsonReader.Deserialize<DataBody>(result.Body);
                }
                catch (Exception e)
                {
                    Debug.LogError("SyncController.Pull | bad server data: " + e.Message);
                }

                if (body != null && body.data != null && onPulled != null)
                {
                    onPulled(body.data);
                }
            });
        }

        public void Push()
        {
            if (backendHandler == null || isPushing || storage.PendingKeys.Count == 0)
            {
                return;
            }

            DataBody body = new DataBody();
            foreach (string key in storage.PendingKeys)
            {
                body.data[key] = storage.Get(key);
            }

            isPushing = true;
            backendHandler.MakeBackendRequest(string.Format(BackendURL.UserData, backendHandler.GetUserID()), delegate(BackendResult result) {
                isPushing = false;
                if (!result.Success)
                {
                    return;
                }

                foreach (KeyValuePair<string, string> sent in body.data)
                {
                    if (storage.Get(sent.Key) == sent.Value)
                    {
                        storage.PendingKeys.Remove(sent.Key);
                    }
                }
                storage.Save();
            }, body, IWWW2_HttpMethod.POST);
        }
    }
}
