/*
 * Spawns and despawns prefab instances through a PathologicalGames SpawnPool, loading each prefab
 * once from Resources by name. CreatePrefab caches the loaded prefab in a static dictionary and
 * registers a per-prefab pool entry on first load. The instance methods use the pool on this
 * object, and the static Self methods take any pool. SpawnAndCacheInstane also remembers one
 * instance per prefab name, which DespaweAndGetInstance later despawns and returns.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

[RequireComponent(typeof(SpawnPool))]
public class PoolManagerHelper : UnitySingleton<PoolManagerHelper>
{
    /// <summary>
    /// Static, so the cache is shared by all pools and lives for the whole run: prefab name to
    /// loaded prefab.
    /// </summary>
    public static Dictionary<string, Transform> cachePrefabs = new Dictionary<string, Transform>();
    /// <summary>
    /// Holds only the first instance spawned per prefab name by SpawnAndCacheInstane; later spawns
    /// of that name are not recorded.
    /// </summary>
    public static Dictionary<string, Transform> cacheInstances = new Dictionary<string, Transform>();

    public SpawnPool Pool { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Pool = GetComponent<SpawnPool>();
    }

    /// <summary>
    /// 加载预制体并添加到对象池
    /// </summary>
    /// <param name="prefabName">预制体名称</param>
    /// <param name="pool">对象池</param>
    /// <returns>返回预制体</returns>
    public static Transform CreatePrefab(string prefabName, SpawnPool pool)
    {
        // A cached name returns at once, so the per-prefab pool entry is added only to the pool
        // passed on the first load of that name.
        if (cachePrefabs.ContainsKey(prefabName))
        {
            return cachePrefabs[prefabName];
        }
        Transform prefab = Resources.Load<Transform>(prefabName);
        // A failed load is not cached, so a missing name is retried from Resources on every call
        // and null is returned.
        if (prefab != null)
        {
            cachePrefabs.Add(prefabName, prefab);
            AddPerPrefabPool(prefab, pool);
        }
        return prefab;
    }

    //生成独立的PrefabPool 对于单独处理预制体使用
    public static void AddPerPrefabPool(Transform prefab, SpawnPool pool)
    {
        // Wraps the prefab in its own PrefabPool and appends it to the pool's per-prefab options
        // list.
        PrefabPool prefabPool = new PrefabPool(prefab);
        pool._perPrefabPoolOptions.Add(prefabPool);
    }

    /// <summary>
    /// 从对象池Spawn一个预制体
    /// </summary>
    /// <param name="prefabName">预制体名</param>
    /// <param name="parent">父节点</param>
    /// <param name="resetLocalPosition">复位</param>
    /// <returns>预制体</returns>
    public Transform Spawn(string prefabName, Transform parent, string newName = "", bool resetLocalPosition = true, bool resetLocalScale = true)
    {
        // Null means no prefab with that name exists in Resources; nothing is spawned.
        Transform prefab = CreatePrefab(prefabName, Pool);
        if (prefab == null)
        {
            return null;
        }
        // An empty or null newName keeps the name the pool gives the instance.
        Transform instance = Pool.Spawn(prefab, parent);
        if (!string.IsNullOrEmpty(newName))
        {
            instance.name = newName;
        }
        if (resetLocalPosition)
        {
            instance.localPosition = Vector3.zero;
        }
        if (resetLocalScale)
        {
            // Scale is taken from the prefab asset, not set to one; rotation is left as spawned,
            // unlike SpawnAndCacheInstane and SelfSpawn.
            instance.localScale = prefab.localScale;
        }
        return instance;
    }

    /// <summary>
    /// Spawns like Spawn with position, rotation and scale always reset, then records the instance
    /// under its prefab name if none is recorded yet.
    /// </summary>
    public Transform SpawnAndCacheInstane(string prefabName, Transform parent, string newName)
    {
        Transform prefab = CreatePrefab(prefabName, Pool);
        if (prefab == null)
        {
            return null;
        }
        Transform instance = Pool.Spawn(prefab, parent);
        if (!string.IsNullOrEmpty(newName))
        {
            instance.name = newName;
        }
        instance.localPosition = Vector3.zero;
        instance.localRotation = Quaternion.Euler(Vector3.zero);
        instance.localScale = prefab.localScale;

        if (!cacheInstances.ContainsKey(prefabName))
        {
            cacheInstances[prefabName] = instance;
        }
        return instance;
    }

    public void Despawe(Transform instance)
    {
        // Instances already back in the pool are skipped, so only spawned ones reach Pool.Despawn.
        if (!Pool.IsSpawned(instance))
        {
            return;
        }
        Pool.Despawn(instance);
    }

    /// <summary>
    /// Returns null when no instance was cached for the name; otherwise despawns the cached
    /// instance and returns it, and the entry stays in cacheInstances.
    /// </summary>
    public Transform DespaweAndGetInstance(string prefabName)
    {
        if (!cacheInstances.ContainsKey(prefabName))
        {
            return null;
        }
        Transform instance = cacheInstances[prefabName];
        Despawe(instance);
        return instance;
    }

    /// <summary>
    /// Static counterpart of Spawn for any pool; reset covers position, rotation and scale
    /// together, and a null pool returns null before anything loads.
    /// </summary>
    public static Transform SelfSpawn(SpawnPool pool, string prefabName, Transform parent = null, string newName = "", bool reset = true)
    {
        if (pool == null)
        {
            return null;
        }
        Transform prefab = CreatePrefab(prefabName, pool);
        if (prefab == null)
        {
            return null;
        }
        Transform instance = pool.Spawn(prefab, parent);
        if (!string.IsNullOrEmpty(newName))
        {
            instance.name = newName;
        }
        if (reset)
        {
            instance.localPosition = Vector3.zero;
            instance.localRotation = Quaternion.Euler(Vector3.zero);
            instance.localScale = prefab.localScale;
        }
        return instance;
    }

    /// <summary>
    /// A null pool is ignored; otherwise the instance goes straight to Despawn without the
    /// IsSpawned check that Despawe makes.
    /// </summary>
    public static void SelfDespawn(SpawnPool pool, Transform instance)
    {
        if (pool == null)
        {
            return;
        }
        pool.Despawn(instance);
    }

    public static void SelfDespawnAll(SpawnPool pool)
    {
        if (pool == null)
        {
            return;
        }
        pool.DespawnAll();
    }
}
