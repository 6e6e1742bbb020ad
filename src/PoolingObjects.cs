/*
 * Pre-creates pooledAmount inactive copies of one prefab in Start and hands out the first copy
 * that is not active in the hierarchy, with the static Instance set in Awake giving other code a
 * way to reach the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolingObjects : MonoBehaviour
{
    public GameObject pooledObject;
    List<GameObject> pooledObjects;
    public int pooledAmount = 30;

    public static PoolingObjects Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(pooledObject);
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }
    public GameObject getPooledObj()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }
        // Returns null when every copy is active, since the pool never creates more copies after
        // Start.
        return null;
    }
}
