/*
 * Tweens a pooled object's local position along one axis after the pool spawns it, then despawns
 * the object into that same pool when the move ends. OnSpawned stores the pool and starts Move,
 * which waits MoveDelay, builds the tween through DoMove and attaches the ease and the completion
 * callback. OnDespawned clears the pool, kills the tween and stops Move.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using UnityEngine;
public class MovePositionUseSpawn : MonoBehaviour
{
    public enum MoveDirection
    {
        X,
        Y,
        Z
    }
    public float MoveDelay = 0;
    public MoveDirection Direction = MoveDirection.Y;
    public float EndValue = 20;
    public float MoveDuration = 1;
    public Ease MoveEase = Ease.Linear;
    SpawnPool spawnPool;
    Tween tweener;

    void OnSpawned(SpawnPool pool)
    {
        Debug.Log(string.Format("BirdController OnSpawned:{0}", name));
        spawnPool = pool;
        // The coroutine is started by name so that StopCoroutine("Move") in OnDespawned can stop
        // it.
        StartCoroutine("Move");
    }
    void OnDespawned(SpawnPool pool)
    {
        Debug.Log(string.Format("BirdController OnDespawned:{0}", name));
        spawnPool = null;
        if (tweener != null)
        {
            tweener.Kill();
        }
        StopCoroutine("Move");
    }
    IEnumerator Move()
    {
        if (MoveDelay > 0)
        {
            yield return new WaitForSeconds(MoveDelay);
        }
        tweener = DoMove();
        tweener.SetEase(MoveEase).OnComplete(OnMoveComplete);
    }
    protected virtual Tween DoMove()
    {
        if (Direction == MoveDirection.X)
        {
            return transform.DOLocalMoveX(EndValue, MoveDuration);
        }
        else if (Direction == MoveDirection.Y)
        {
            return transform.DOLocalMoveY(EndValue, MoveDuration);
        }
        else
        {
            // Any Direction other than X or Y moves along Z. Subclasses can override DoMove to
            // build a different tween.
            return transform.DOLocalMoveZ(EndValue, MoveDuration);
        }
    }
    protected virtual void OnMoveComplete()
    {
        // A null pool means the object has already been despawned, so it is not returned a second
        // time.
        if (spawnPool != null)
        {
            spawnPool.Despawn(transform);
        }
    }
}
