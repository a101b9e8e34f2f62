/*
 * Each time the object is enabled, spawns ItemPrefab under its own transform through
 * PoolManagerHelper.
 */
using UnityEngine;

public class PoolCreateItemOnEnable : MonoBehaviour {

    public string ItemPrefab = "FX/FX_All";

    void OnEnable()
    {
        PoolManagerHelper.Instance.SpawnAndCacheInstane(this.ItemPrefab, this.transform, null);
    }
}
