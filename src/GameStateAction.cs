/*
 * A component whose owning GameState finds it through that state's actions list. Enter and Leave
 * flip IsEnter and call the OnEnter or OnLeave hook once per change. Update forwards to OnUpdate
 * only while entered.
 */
using UnityEngine;

/// <summary>
/// 状态的行为：所属状态进入时 OnEnter，离开时 OnLeave，进入期间每帧 OnUpdate。
/// 所属状态是本物体或最近的祖先物体上的 GameState。重复的 Enter/Leave 被忽略。
/// 基类没有 Awake/Start（子类自己声明），初始化都是按需的。
/// </summary>
public class GameStateAction : MonoBehaviour
{
    public bool IsEnter { get; private set; }

    public GameState OwnerState
    {
        get
        {
            // Starts at this object, so an action on a state's own object belongs to that state.
            // Returns null when no ancestor has a GameState.
            for (var t = transform; t != null; t = t.parent)
            {
                var state = t.GetComponent<GameState>();
                if (state != null)
                {
                    return state;
                }
            }
            return null;
        }
    }

    public virtual void Enter()
    {
        if (IsEnter)
        {
            return;
        }
        IsEnter = true;
        OnEnter();
    }

    public void Leave()
    {
        if (!IsEnter)
        {
            return;
        }
        IsEnter = false;
        OnLeave();
    }

    protected virtual void OnEnter()
    {
    }

    protected virtual void OnLeave()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected void Update()
    {
        if (IsEnter)
        {
            OnUpdate();
        }
    }
}
