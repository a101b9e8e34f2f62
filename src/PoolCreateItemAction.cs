/*
 * When its game state is entered, spawns the prefab at itemPath under itemParent through
 * PoolManagerHelper.
 */
using UnityEngine;

public class PoolCreateItemAction : GameStateAction
{

    public Transform itemParent;
    public string itemPath;

    protected override void OnEnter()
    {
        PoolManagerHelper.Instance.SpawnAndCacheInstane(itemPath, itemParent, null);
    }
}
