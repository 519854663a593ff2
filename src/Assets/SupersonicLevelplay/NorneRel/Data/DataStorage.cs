using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

namespace NorneRel.Data
{
    // The account's flattened data (key -> value) and the keys not yet sent to the server, kept in one file
    public class DataStorage : KeyValueStorage
    {
        private const string FileName = "DataStorage.json";

        private class StoredData
        {
            public Dictionary<string, string> values = new Dictionary<string, string>();
            public List<string> pendingKeys = new List<string>();
        }

        private readonly string accountId;
        private readonly List<string> pendingKeys = new List<string>();

        public DataStorage(string accountId) : base()
        {
            this.accountId = accountId;
        }

        public string AccountId
        {
            get { return accountId; }
        }

        public List<string> PendingKeys
        {
            get { return pendingKeys; }
        }

        public bool IsEmpty
        {
            get { return kvDataStore.Count == 0; }
        }

        public void Put(string key, string value, bool markPending)
        {
            if (!Set(key, value))
            {
                Add(key, value);
            }
            if (markPending && !pendingKeys.Contains(key))
            {
                pendingKeys.Add(key);
            }
        }

        public void Load()
        {
            kvDataStore.Clear();
            pendingKeys.Clear();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                StoredData stored = JsonReader.Deserialize<StoredData>(File.ReadAllText(path));
                if (stored != null && stored.values != null)
                {
                    foreach (KeyValuePair<string, string> kv in stored.values)
                    {
                        kvDataStore[kv.Key] = kv.Value;
                    }
                    if (stored.pendingKeys != null)
                    {
                        pendingKeys.AddRange(stored.pendingKeys);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("DataStorage.Load | cannot read " + path + ": " + e.Message);
            }
        }

        public void Save()
        {
            StoredData stored = new StoredData();
            stored.values = new Dictionary<string, string>(kvDataStore);
            stored.pendingKeys = new List<string>(pendingKeys);
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonWriter.Serialize(stored));
        }

        public void Clear()
        {
            kvDataStore.Clear();
            pendingKeys.Clear();
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }

        private string FilePath
        {
            get
            {
                string folder = string.IsNullOrEmpty(accountId) ? "Shared" : accountId;
                foreach (char invalid in Path.GetInvalidFileNameChars())
                {
                    folder = folder.Replace(invalid, '_');
                }
                return Path.Combine(Path.Combine(FileManager.GetSaveGamePath(), folder), FileName);
            }
        }
    }
}
