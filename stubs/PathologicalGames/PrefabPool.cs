// Stands in for PoolManager's PrefabPool (Path-o-logical Games, namespace PathologicalGames): the
// instances of one prefab in a SpawnPool, split into spawned and despawned (inactive, kept for
// reuse).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;

        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        int made;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        // A despawned instance that still exists, else a new one made from the prefab. New
        // instances are named after the prefab with a running number (e.g. "Bird001").
        internal Transform Take(Transform parent, out bool isNew)
        {
            despawned.RemoveAll(t => t == null);
            if (despawned.Count > 0)
            {
                Transform inst = despawned[0];
                despawned.RemoveAt(0);
                spawned.Add(inst);
                isNew = false;
                return inst;
            }
            GameObject go = Object.Instantiate(prefab.gameObject, parent, false);
            made++;
            go.name = prefab.name + made.ToString("000");
            spawned.Add(go.transform);
            isNew = true;
            return go.transform;
        }
    }
}
