using UnityEngine;

/// <summary>
/// 游戏开始/停止的监听者，由 GameManager 在 Start 时收集。
/// </summary>
public interface IGameCallback
{
    MonoBehaviour GetBehaviour();
    void OnGamePlay();
    void OnGameStop();
}
