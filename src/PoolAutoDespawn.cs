/*
 * Returns a pooled object to PoolManagerHelper after delayTime seconds, or at once if it is
 * disabled while still spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PoolAutoDespawn : MonoBehaviour {

    public float delayTime = 3f;
    /// <summary>
    /// True between OnSpawned and OnDespawned. It stops OnDisable from despawning an object the
    /// pool has already taken back.
    /// </summary>
    private bool  isCreate = false;
    void OnSpawned()
    {
        isCreate = true;
        StartCoroutine("AutoDespawen");
    }

    void OnDespawned()
    {
        isCreate = false;
        StopCoroutine("AutoDespawen");
    }

    void OnDisable()
    {
        if (!isCreate)
        {
            return;
        }

        StopCoroutine("AutoDespawen");

        PoolManagerHelper.Instance.Despawe(transform);
    }

    IEnumerator AutoDespawen()
    {
        yield return new WaitForSeconds(delayTime);

        PoolManagerHelper.Instance.Despawe(transform);
    }
}
