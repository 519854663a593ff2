using System;
using System.Collections.Generic;

namespace NorneRel.Data
{
    public interface IDataCenter
    {
        void Register(string id, Action load, Action<Func<string, string>> merge);

        string GetValue(string key);

        void SetValues(string id, Dictionary<string, string> values, SyncMode syncMode);
    }
}
