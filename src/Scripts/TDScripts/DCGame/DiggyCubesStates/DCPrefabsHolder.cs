using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the prefabs the game scene instantiates by id.
/// </summary>
public class DCPrefabsHolder : MonoBehaviour
{
    public enum PREFAB_IDS
    {
        WHIRLPOOL
    }

    private static DCPrefabsHolder instance;
    public static DCPrefabsHolder Instance
    {
        get { return instance; }
    }

    [SerializeField]
    private List<GameObject> prefabs = new List<GameObject>();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public GameObject InstantiatePrefab(PREFAB_IDS id)
    {
        GameObject instanceObject = Instantiate(this.prefabs[(int)id]) as GameObject;
        instanceObject.SetActive(true);

        return instanceObject;
    }
}
