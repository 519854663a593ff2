using System;

namespace NorneRel.Data
{
    public abstract class DataMergerAbstract<T> where T : new()
    {
        protected IDataCenter dataCenter;
        protected string rootName;

        public DataMergerAbstract(IDataCenter dataCenter, string rootName)
        {
            this.dataCenter = dataCenter;
            this.rootName = rootName;
        }

        // Merges the data kept locally with the other copy (the server's, or another account's on this device)
        public T Merge(Func<string, string> otherValues)
        {
            T localValue = new ConvertToObject<T>(rootName).Convert(dataCenter.GetValue);
            T otherValue = new ConvertToObject<T>(rootName).Convert(otherValues);
            return ProcessMerge(localValue, otherValue);
        }

        protected abstract T ProcessMerge(T localValue, T remoteValue);
    }
}
