using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the pools of the short-lived objects: warning texts, flying items, spent items and the
/// destroy-tool animation.
/// </summary>
public class ObjectPoolerManager : MonoBehaviour
{
    public static ObjectPoolerManager Instance;
    public ObjectPooler warningTextPooler, objectFlyPooler, itemFlyDownPooler, animDestroyToolPooler;

    void Awake()
    {
        Instance = this;
    }
}

/// <summary>
/// Reuses copies of pooledObject: GetPooledObject returns an inactive one, making a new copy when
/// all are in use.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public GameObject pooledObject;
    List<GameObject> pooledObjects = new List<GameObject>();

    public GameObject GetPooledObject()
    {
        foreach (GameObject g in pooledObjects)
        {
            if (!g.activeSelf)
            {
                return g;
            }
        }
        GameObject obj = Instantiate(pooledObject);
        obj.SetActive(false);
        pooledObjects.Add(obj);
        return obj;
    }
}
