/*
 * Moves the object back and forth between two local positions without end, starting with a move
 * toward TargetPosition1. The completion callback of each tween starts the tween toward the other
 * position, so the two moves alternate with no pause between them.
 */
using DG.Tweening;
using UnityEngine;
public class PingPongMove : MonoBehaviour
{
    public float MoveDelay = 0;
    public Vector3 TargetPosition1 = Vector3.zero;
    public Vector3 TargetPosition2 = Vector3.zero;
    public float MoveDuration = 5;
    public Ease MoveEase = Ease.Linear;
    void Start()
    {
        Move1();
    }
    void Move1()
    {
        Tween tweener = transform.DOLocalMove(TargetPosition1, MoveDuration);
        tweener.SetEase(MoveEase).OnComplete(OnMoveComplete1);
    }
    void OnMoveComplete1()
    {
        Move2();
    }
    void Move2()
    {
        Tween tweener = transform.DOLocalMove(TargetPosition2, MoveDuration);
        tweener.SetEase(MoveEase).OnComplete(OnMoveComplete2);
    }
    void OnMoveComplete2()
    {
        Move1();
    }
}
