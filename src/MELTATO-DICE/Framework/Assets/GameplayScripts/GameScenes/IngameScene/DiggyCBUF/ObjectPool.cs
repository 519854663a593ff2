using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the game scene's objects by prefab: despawned objects are kept inactive and spawned again.
/// </summary>
public class ObjectPool
{
    private MonoBehaviour owner;
    private Dictionary<Transform, Stack<Transform>> pools = new Dictionary<Transform, Stack<Transform>>();
    private Dictionary<Transform, Transform> prefabOfInstance = new Dictionary<Transform, Transform>();

    public ObjectPool(MonoBehaviour owner)
    {
        this.owner = owner;
    }

    public void CreatePool(Transform prefab)
    {
        if (!this.pools.ContainsKey(prefab))
        {
            this.pools[prefab] = new Stack<Transform>();
        }
    }

    public void PrecreateInstances(Transform prefab, int count)
    {
        this.CreatePool(prefab);

        for (int i = 0; i < count; i++)
        {
            Transform instance = this.createInstance(prefab);
            instance.gameObject.SetActive(false);
            this.pools[prefab].Push(instance);
        }
    }

    public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
    {
        this.CreatePool(prefab);

        Transform instance = null;
        Stack<Transform> pool = this.pools[prefab];
        while (pool.Count > 0 && instance == null)
        {
            instance = pool.Pop();
        }

        if (instance == null)
        {
            instance = this.createInstance(prefab);
        }

        instance.position = position;
        instance.rotation = rotation;
        instance.gameObject.SetActive(true);

        return instance;
    }

    public void Despawn(Transform instance)
    {
        if (instance == null)
        {
            return;
        }

        Transform prefab;
        if (!this.prefabOfInstance.TryGetValue(instance, out prefab))
        {
            Object.Destroy(instance.gameObject);
            return;
        }

        instance.gameObject.SetActive(false);
        if (!this.pools[prefab].Contains(instance))
        {
            this.pools[prefab].Push(instance);
        }
    }

    private Transform createInstance(Transform prefab)
    {
        Transform instance = Object.Instantiate(prefab) as Transform;
        instance.name = prefab.name;
        if (this.owner != null)
        {
            instance.parent = this.owner.transform;
        }

        this.prefabOfInstance[instance] = prefab;

        return instance;
    }
}
