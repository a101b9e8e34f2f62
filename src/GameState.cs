/*
 * Builds a tree of states from the GameObject hierarchy, reading children and actions from the
 * transforms on every access. Entering activates the object and enters its actions; leaving leaves
 * every child, then the actions, then deactivates the object. ChangeGameState walks a relative
 * path segment by segment, entering missing ancestors through EnsureEntered and EnterChildState.
 * Root states register with GameStateHelper so that absolute paths can find them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 状态机的状态。状态名就是物体名，子状态是直接子物体上的 GameState。
/// 进入时显示物体、进入自己的 Action；离开时先离开已进入的子状态，再离开 Action，最后隐藏物体。
/// 普通 GameState 允许多个子状态同时进入（GameStateUnique 只保留一个）。
/// </summary>
public class GameState : MonoBehaviour
{
    public bool IsEnter { get; private set; }

    /// <summary>
    /// 父物体上的 GameState；没有则是根状态。
    /// </summary>
    public GameState Parent
    {
        get
        {
            var parent = transform.parent;
            return parent != null ? parent.GetComponent<GameState>() : null;
        }
    }

    /// <summary>
    /// 直接子物体上的状态，按名字（序号）排序。子物体可能一直未激活，所以每次从 transform 现取。
    /// </summary>
    protected SortedDictionary<string, GameState> sortedStates
    {
        get
        {
            // Ordinal comparison keeps the order of child names independent of culture. With
            // duplicate names, the first child in transform order is kept.
            var states = new SortedDictionary<string, GameState>(StringComparer.Ordinal);
            foreach (Transform child in transform)
            {
                var state = child.GetComponent<GameState>();
                if (state == null)
                {
                    continue;
                }
                if (states.ContainsKey(state.name))
                {
                    Debug.LogWarning("GameState Repeated Child State: " + state.GetFullStateName());
                    continue;
                }
                states.Add(state.name, state);
            }
            return states;
        }
    }

    /// <summary>
    /// 本状态的 Action：本物体上的，以及子孙物体中最近的状态就是本状态的那些。
    /// </summary>
    protected List<GameStateAction> actions
    {
        get
        {
            var list = new List<GameStateAction>();
            // Includes inactive descendants; the OwnerState test drops actions that belong to a
            // nested child state.
            foreach (var action in GetComponentsInChildren<GameStateAction>(true))
            {
                if (action.OwnerState == this)
                {
                    list.Add(action);
                }
            }
            return list;
        }
    }

    // 最近一次进入的子状态
    protected GameState LastEnterState { get; set; }

    protected virtual void Awake()
    {
        // Only a state with no GameState parent registers. Awake runs only once the object is
        // first activated, which is why GameStateHelper.FindRoot also searches the scenes.
        if (Parent == null)
        {
            GameStateHelper.RegisterRoot(this);
        }
    }

    protected virtual void OnDestroy()
    {
        // UnregisterRoot ignores states that are not the registered root for their name, so child
        // states pass through without effect.
        GameStateHelper.UnregisterRoot(this);
    }

    /// <summary>
    /// 绝对路径，如 "/App/Patient/Edit"。
    /// </summary>
    public string GetFullStateName()
    {
        var parent = Parent;
        return (parent == null ? "" : parent.GetFullStateName()) + "/" + name;
    }

    /// <summary>
    /// 相对本状态的路径，可多段，如 "Guan/Guan01/Drag/Right"。
    /// 先保证本状态已进入；中间各段已进入的不再进入，最后一段总是进入（能否重入由 AfterEnterChildState 决定）。
    /// </summary>
    public void ChangeGameState(string relativePath)
    {
        var segments = SplitPath(relativePath);
        if (segments.Length == 0)
        {
            Debug.LogWarning("GameState ChangeGameState: empty path in " + GetFullStateName());
            return;
        }

        // Entering this state first means a path started from an inactive state still brings up
        // its ancestors.
        EnsureEntered();
        GameState current = this;
        for (int i = 0; i < segments.Length; i++)
        {
            var child = current.GetChildState(segments[i]);
            if (child == null)
            {
                Debug.LogWarning("GameState ChangeGameState: not found " + current.GetFullStateName() + "/" + segments[i]);
                return;
            }

            bool isLast = i == segments.Length - 1;
            // Intermediate segments that are already entered are kept, because re-entering them
            // would leave and re-enter their subtree. The last segment is entered even when
            // active, and Enter turns that into a leave followed by an enter.
            if (isLast || !child.IsEnter)
            {
                current.EnterChildState(segments[i]);
            }
            // The walk stops when an intermediate child did not end up entered, for example when
            // AfterEnterChildState refused it.
            if (!isLast && !child.IsEnter)
            {
                Debug.LogWarning("GameState ChangeGameState: can not enter " + child.GetFullStateName());
                return;
            }
            current = child;
        }
    }

    internal GameState GetChildState(string stateName)
    {
        GameState state;
        return sortedStates.TryGetValue(stateName, out state) ? state : null;
    }

    /// <summary>
    /// 未进入时，从上到下把祖先和自己进入。
    /// </summary>
    internal void EnsureEntered()
    {
        // The recursion through parent.EnterChildState climbs until it reaches an entered ancestor
        // or the root, then enters downward.
        if (IsEnter)
        {
            return;
        }

        var parent = Parent;
        if (parent == null)
        {
            Enter();
        }
        else
        {
            parent.EnterChildState(name);
        }
    }

    /// <summary>
    /// 进入子状态：先保证本状态已进入，AfterEnterChildState 返回 false 则不进入；
    /// LastEnterState 在子状态 Enter 之前设好（子状态的 Action 可能立刻又切换状态）。
    /// </summary>
    protected bool EnterChildState(string stateName)
    {
        var child = GetChildState(stateName);
        if (child == null)
        {
            Debug.LogWarning("GameState EnterChildState: not found " + GetFullStateName() + "/" + stateName);
            return false;
        }

        EnsureEntered();
        if (!AfterEnterChildState(stateName))
        {
            return false;
        }

        LastEnterState = child;
        child.Enter();
        return true;
    }

    /// <summary>
    /// 在子状态进入之前调用，返回 false 不进入。
    /// </summary>
    protected virtual bool AfterEnterChildState(string stateName)
    {
        return true;
    }

    public virtual void Enter()
    {
        if (IsEnter)
        {
            // Re-entering an active state runs a full Leave first, so its children and actions are
            // left and entered again.
            Leave();
        }

        // IsEnter is set before activation and before the actions are entered, so code they run
        // already sees this state as entered.
        IsEnter = true;
        gameObject.SetActive(true);
        OnEnter();
        foreach (var action in actions)
        {
            action.Enter();
        }
        GameStateHelper.NotifyEnter(this);
    }

    public void Leave()
    {
        if (!IsEnter)
        {
            return;
        }

        IsEnter = false;
        OnLeave();
        foreach (var action in actions)
        {
            action.Leave();
        }
        GameStateHelper.NotifyLeave(this);
        // The object is hidden last, after the actions and listeners have run on the still-active
        // object.
        gameObject.SetActive(false);
    }

    protected virtual void OnEnter()
    {
    }

    /// <summary>
    /// 离开时先离开所有已进入的子状态。
    /// </summary>
    protected virtual void OnLeave()
    {
        // Calls Leave on every child; children that are not entered return immediately.
        foreach (var state in sortedStates.Values)
        {
            state.Leave();
        }
    }

    internal static string[] SplitPath(string path)
    {
        // Null becomes empty and empty segments are dropped, e.g. "/App//Edit/" splits into App
        // and Edit.
        return (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
    }
}
