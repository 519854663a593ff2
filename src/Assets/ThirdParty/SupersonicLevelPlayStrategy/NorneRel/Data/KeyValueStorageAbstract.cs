/*
 * The base for a string-to-string store kept in one Dictionary. Add refuses keys that already
 * exist, Set refuses keys that are missing, and Get returns null for a missing key. Dispose
 * empties and drops the dictionary, so it has to be the last call on an instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorneRel.Data
{
    public abstract class KeyValueStorageAbstract : IKeyValueStorage
    {
        protected Dictionary<string, string> kvDataStore = null;
        protected string delimiter = "-";

        public KeyValueStorageAbstract()
        {
            kvDataStore = new Dictionary<string, string>();
        }

        /**
		 * Cleanup main store
		 */
        public virtual void Dispose()
        {
            if (kvDataStore != null)
                kvDataStore.Clear();
            kvDataStore = null;
        }

        public virtual bool Add(string key, string value)
        {
            if (Contains(key))
            {
                Debug.LogWarning("KeyValueStorageAbstract.add | Key '" + key + "' already exists");
                return false;
            }
            kvDataStore.Add(key, value);
            return true;
        }

        /// <summary>
        /// A key stored with a null value also returns null, so callers cannot tell it apart from a
        /// missing key.
        /// </summary>
        public virtual string Get(string key)
        {
            if (Contains(key))
            {
                return kvDataStore[key];
            }
            return null;
        }

        public virtual bool Set(string key, string value)
        {
            if (!Contains(key))
            {
                return false;
            }
            kvDataStore[key] = value;
            return true;
        }

        public virtual bool Contains(string key)
        {
            return kvDataStore.ContainsKey(key);
        }

        /// <summary>
        /// The base version does nothing and reports failure; KeyValueStorage overrides it.
        /// </summary>
        public virtual bool Deserialize(Dictionary<string, string> data)
        {
            return false;
        }

        public IEnumerable<string> GetKeys()
        {
            // Returns the dictionary's live key collection, so later changes show up in it, and
            // changing the store while enumerating it throws.
            return kvDataStore.Keys;
        }
    }
}
