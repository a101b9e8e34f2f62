// Stands in for PoolManager's SpawnPool (Path-o-logical Games, namespace PathologicalGames): a
// component that spawns prefab instances, re-using despawned ones, and parks despawned ones
// inactive under itself. Each spawn and despawn broadcasts OnSpawned / OnDespawned (with this pool
// as the argument) to the instance and its children, as the kit does. The PrefabPools listed in
// _perPrefabPoolOptions are taken in Awake; a prefab with no PrefabPool gets one on its first spawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        void Awake()
        {
            foreach (var pool in _perPrefabPoolOptions)
            {
                if (pool != null && pool.prefab != null) Register(pool);
            }
        }

        PrefabPool Register(PrefabPool pool)
        {
            foreach (var p in prefabPools)
            {
                if (p.prefab == pool.prefab) return p;
            }
            pool.spawnPool = this;
            prefabPools.Add(pool);
            return pool;
        }

        PrefabPool PoolOf(Transform prefab)
        {
            foreach (var p in prefabPools)
            {
                if (p.prefab == prefab) return p;
            }
            return Register(new PrefabPool(prefab));
        }

        // Spawns under parent, at the prefab's local position, rotation and scale.
        public Transform Spawn(Transform prefab, Transform parent)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + name + ": cannot spawn a null prefab.");
                return null;
            }
            Transform under = parent != null ? parent : transform;
            bool isNew;
            Transform inst = PoolOf(prefab).Take(under, out isNew);
            if (!isNew) inst.SetParent(under, false);
            inst.localPosition = prefab.localPosition;
            inst.localRotation = prefab.localRotation;
            inst.localScale = prefab.localScale;
            return Activate(inst);
        }

        // Spawns under this pool, at a world position and rotation.
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + name + ": cannot spawn a null prefab.");
                return null;
            }
            bool isNew;
            Transform inst = PoolOf(prefab.transform).Take(transform, out isNew);
            inst.position = pos;
            inst.rotation = rot;
            return Activate(inst);
        }

        Transform Activate(Transform inst)
        {
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null) return;
            foreach (var p in prefabPools)
            {
                if (p.spawned.Contains(instance))
                {
                    p.spawned.Remove(instance);
                    p.despawned.Add(instance);
                    instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
                    instance.gameObject.SetActive(false);
                    instance.SetParent(transform, false);
                    return;
                }
                if (p.despawned.Contains(instance))
                {
                    Debug.LogWarning("SpawnPool " + name + ": " + instance.name + " is already despawned.");
                    return;
                }
            }
            Debug.LogError("SpawnPool " + name + ": " + instance.name + " was not spawned by this pool.");
        }

        public bool IsSpawned(Transform instance)
        {
            foreach (var p in prefabPools)
            {
                if (p.spawned.Contains(instance)) return true;
            }
            return false;
        }

        public void DespawnAll()
        {
            foreach (var p in prefabPools)
            {
                p.spawned.RemoveAll(t => t == null);
                foreach (var inst in p.spawned.ToArray()) Despawn(inst);
            }
        }
    }
}
