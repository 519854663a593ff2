using System;
using System.Collections.Generic;
using UnityEngine;
using NorneRel.Utilities.Mono;

namespace NorneRel.Data
{
    // Holds the data modules of the current account: loads them from the local storage, merges them
    // with the server's copy when it arrives and sends local changes back to the server
    public class DataCenter : IDataCenter
    {
        private const float PushInterval = 30f;

        private static DataCenter instance;

        private readonly Dictionary<string, Action> loaders = new Dictionary<string, Action>();
        private readonly Dictionary<string, Action<Func<string, string>>> mergers = new Dictionary<string, Action<Func<string, string>>>();
        private SyncController syncController = new SyncController(new DataStorage(null), null);
        private MonoUtility monoEngine;

        public static DataCenter Inst
        {
            get
            {
                if (instance == null)
                {
                    instance = new DataCenter();
                }
                return instance;
            }
        }

        public DataCenter Initialize()
        {
            if (monoEngine != null)
            {
                monoEngine.UnregisterCallback(Push);
                monoEngine.Dispose();
                monoEngine = null;
            }
            syncController = new SyncController(new DataStorage(null), null);
            return this;
        }

        public DataCenter WithSyncController(SyncController syncController)
        {
            this.syncController = syncController;
            return this;
        }

        public DataCenter WithMonoEngine(MonoUtility monoEngine)
        {
            this.monoEngine = monoEngine;
            monoEngine.RegisterForRepeatedCallback(Push, PushInterval);
            return this;
        }

        public void Register(string id, Action load, Action<Func<string, string>> merge)
        {
            loaders[id] = load;
            mergers[id] = merge;
        }

        public string GetValue(string key)
        {
            return syncController.Storage.Get(key);
        }

        public void SetValues(string id, Dictionary<string, string> values, SyncMode syncMode)
        {
            foreach (KeyValuePair<string, string> kv in values)
            {
                syncController.Storage.Put(kv.Key, kv.Value, syncMode != SyncMode.LOCAL);
            }
            syncController.Storage.Save();
            Push();
        }

        public void LoadAll()
        {
            syncController.Storage.Load();
            foreach (Action load in new List<Action>(loaders.Values))
            {
                load();
            }
        }

        public void Pull()
        {
            syncController.Pull(delegate(Dictionary<string, string> remoteValues) {
                Func<string, string> getRemote = key => {
                    string value;
                    return remoteValues.TryGetValue(key, out value) ? value : null;
                };
                foreach (Action<Func<string, string>> merge in new List<Action<Func<string, string>>>(mergers.Values))
                {
                    merge(getRemote);
                }
            });
        }

        public void Push()
        {
            syncController.Push();
        }

        // Brings the data another account (the device's, before a social login) kept on this device into the current one
        public void Transfer(string previousAccountId)
        {
            DataStorage current = syncController.Storage;
            if (previousAccountId == current.AccountId)
            {
                return;
            }

            DataStorage previous = new DataStorage(previousAccountId);
            previous.Load();
            if (previous.IsEmpty)
            {
                return;
            }

            foreach (Action<Func<string, string>> merge in new List<Action<Func<string, string>>>(mergers.Values))
            {
                merge(previous.Get);
            }
            previous.Clear();
        }

        public void Clear()
        {
            syncController.Storage.Clear();
            foreach (Action load in new List<Action>(loaders.Values))
            {
                load();
            }
        }
    }
}
