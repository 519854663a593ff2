/*
 * A generic pool that hands out instances of T. It reuses returned instances before creating new
 * ones, and it creates new ones only while the total it tracks stays below maxCount. Borrowed and
 * idle instances are tracked in separate lists.
 */
namespace IxraRex.Pool
{ 
    using System;
    using System.Collections.Generic;

    public class ObjectPool<T> where T : class, new ()
    {
        protected List<T> poolItems;
        protected List<T> borrowedItems;
        private uint maxCount;

        public ObjectPool(uint max)
        {
            maxCount = max;
            poolItems = new List<T>();
            borrowedItems = new List<T>();
        }

        public virtual uint AvailableCount
        {
            get { return (uint)poolItems.Count; }
        }

        public virtual uint InUseCount
        {
            get { return (uint)borrowedItems.Count; }
        }

        public uint MaxCount
        {
            get { return maxCount; }
        }

        public virtual T Borrow()
        {
            T obj = null;

            if (poolItems.Count > 0)
            {
                obj = poolItems[0];
                poolItems.RemoveAt(0);
            }
            else if (poolItems.Count + borrowedItems.Count < maxCount)
            {
                // This branch runs only when no idle instance exists. For example, with a maximum
                // of 3 and 3 already borrowed, Borrow logs a message and returns null.
                obj = new T();
            }
            else
            {
                if(!DiggyCubesGameScene.DISABLE_LOGS)
                    UnityEngine.Debug.Log("All instances are currently borrowed. Creating a new instance will exceed the max pool count.");
            }

            if (obj != null)
            {
                borrowedItems.Add(obj);
            }

            return obj;
        }

        public virtual void Return(T instance)
        {
            // Return also accepts instances the pool never handed out, and these then count as
            // idle. An instance already idle is not added twice.
            if (borrowedItems.Contains(instance))
            {
                borrowedItems.Remove(instance);
            }

            if (!poolItems.Contains(instance))
            {
                poolItems.Add(instance);
            }
        }

        public virtual void CleanPool()
        {
            // After clearing, the pool no longer tracks outstanding instances, and a later Return
            // adds them as idle.
            poolItems.Clear();
            borrowedItems.Clear();
        }
    }
}
