using System;
using System.Collections.Generic;
using System.Globalization;

namespace NorneRel.Data
{
    public abstract class DataModuleAbstract<T> where T : new()
    {
        protected IDataCenter dataCenter;
        private readonly DataModelAbstract<T> model;
        private readonly DataMergerAbstract<T> merger;
        private readonly SyncMode syncMode;
        private readonly Action<T> onDataChanged;

        public DataModuleAbstract(IDataCenter dataCenter, DataModelAbstract<T> model, DataMergerAbstract<T> merger, SyncMode syncMode, Action<T> onDataChanged)
        {
            this.dataCenter = dataCenter;
            this.model = model;
            this.merger = merger;
            this.syncMode = syncMode;
            this.onDataChanged = onDataChanged;

            dataCenter.Register(GetID(), Load, Merge);
            Load();
        }

        public abstract string GetID();

        public T Data
        {
            get { return model.Data; }
            set { model.Data = value; }
        }

        public void GenerateDefaultData()
        {
            model.GenerateDefaultData();
        }

        public void Save()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            new ConvertToKV<T>(GetID()).Convert(Data, (key, value) => {
                values[key] = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            });
            dataCenter.SetValues(GetID(), values, syncMode);
        }

        private void Load()
        {
            T loaded = new ConvertToObject<T>(GetID()).Convert(dataCenter.GetValue);
            if (loaded == null)
            {
                model.GenerateDefaultData();
            }
            else
            {
                model.Data = loaded;
            }
            notifyChanged();
        }

        private void Merge(Func<string, string> otherValues)
        {
            if (syncMode == SyncMode.LOCAL)
            {
                return;
            }

            T merged;
            if (merger != null && syncMode == SyncMode.BOTH)
            {
                merged = merger.Merge(otherValues);
            }
            else
            {
                merged = new ConvertToObject<T>(GetID()).Convert(otherValues);
            }

            if (merged != null)
            {
                model.Data = merged;
                Save();
                notifyChanged();
            }
        }

        private void notifyChanged()
        {
            if (onDataChanged != null)
            {
                onDataChanged(model.Data);
            }
        }
    }
}
