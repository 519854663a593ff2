/*
 * A dictionary-backed key/value store whose Deserialize merges an incoming dictionary into the
 * current contents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorneRel.Data
{
    public class KeyValueStorage : KeyValueStorageAbstract
    {
        public KeyValueStorage() : base()
        {
        }

        public override bool Deserialize(Dictionary<string, string> data)
        {
            // A null or empty dictionary is treated as a failure and changes nothing.
            if (data != null && data.Count > 0)
            {
                foreach (KeyValuePair<string, string> kv in data)
                {
                    // Existing keys are overwritten through Set and new keys are added; keys that
                    // are not in data are kept.
                    if (!Set(kv.Key, kv.Value))
                        Add(kv.Key, kv.Value);
                }
                return true;
            }
            else
            {
                Debug.LogWarning("KeyValueStorage.deserialize | Something went wrong with deserializing");
                return false;
            }
        }
    }
}
