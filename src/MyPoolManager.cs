/*
 * Spawns prefabs from a PathologicalGames SpawnPool by Resources path, loading each path into
 * PrefabCache on first use. A helper component returns its object to the pool after a delay.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using static Tools;
using UnityEngine;

public class DestoryUseSpawn : MonoBehaviour
{
    public float DelayTime;
    private SpawnPool spawnPool;

    /// <summary>
    /// Records the pool passed in so Destory despawns into that same pool. The coroutine is started
    /// by name, so it can also be stopped by name.
    /// </summary>
    private void OnSpawned(SpawnPool pool)
    {
        Debug.Log(string.Format("DestoryUseSpawn OnSpawned:{0}", name));
        spawnPool = pool;
        StartCoroutine("Destory");
    }
  
        private void OnDespawned(SpawnPool pool)
    {
        Debug.Log(string.Format("DestoryUseSpawn OnDespawned:{0}", name));
    }

    /// <summary>
    /// Waits DelayTime seconds, then despawns; if no pool was recorded it does nothing.
    /// </summary>
    IEnumerator Destory()
    {
        yield return new WaitForSeconds(DelayTime);
        if (spawnPool!=null)
        {
            spawnPool.Despawn(this.transform);
        }
    }
}

[RequireComponent(typeof(SpawnPool))]
public class MyPoolManager : UnitySingleton<MyPoolManager>
{
    public SpawnPool Pool { get; private set; }

    public Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

    /// <summary>
    /// Pool is set in Start, so Spawn returns null for any call made before Start has run.
    /// </summary>
    private void Start()
    {
        Pool = GetComponent<SpawnPool>();
    }

    public Transform Spawn(string filePath, Vector3 pos, Quaternion rot)
    {
        if (Pool == null) return null;
        // GetPrefab returns null both for an unknown path and for a path cached as null, and
        // either case goes on to CreatePrefab.
        GameObject prefab = GetPrefab(filePath) ?? CreatePrefab(filePath);
        return Pool.Spawn(prefab, pos, rot);
    }

    public GameObject GetPrefab(string filePath)
    {
        if (PrefabCache.ContainsKey(filePath))
            return PrefabCache[filePath];
        else
            return null;
    }

    public GameObject CreatePrefab(string filePath)
    {
        GameObject prefab = Resources.Load<GameObject>(filePath);
        // If the load fails, null is cached, and a later request for that path loads it again.
        PrefabCache[filePath] = prefab;
        return prefab;
    }
}
