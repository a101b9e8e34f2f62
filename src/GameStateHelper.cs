/*
 * Holds the static table of root states and the two notification events. GameState registers roots
 * in Awake and calls NotifyEnter and NotifyLeave. ChangeGameState resolves the first path segment
 * to a root and hands the remaining segments to that root's relative ChangeGameState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 状态机的全局入口：按绝对路径切换状态（"/App/Patient/Edit"：根状态 App，子状态 Patient，再子状态 Edit），
/// 并广播进入/离开状态的通知。
/// </summary>
public static class GameStateHelper
{
    public static event Action<GameState> OnEnterStateNotify;
    public static event Action<GameState> OnLeaveStateNotify;

    // 根状态按名字登记（根状态：所在物体有 GameState，父物体没有）
    static readonly Dictionary<string, GameState> roots = new Dictionary<string, GameState>();

    internal static void RegisterRoot(GameState state)
    {
        // Indexer assignment means a later root with the same name replaces the earlier one.
        roots[state.name] = state;
    }

    internal static void UnregisterRoot(GameState state)
    {
        GameState root;
        // Removes only when the registered entry is this very state, so destroying a replaced
        // duplicate leaves the newer root registered.
        if (roots.TryGetValue(state.name, out root) && root == state)
        {
            roots.Remove(state.name);
        }
    }

    internal static void NotifyEnter(GameState state)
    {
        var handler = OnEnterStateNotify;
        if (handler != null)
        {
            handler(state);
        }
    }

    internal static void NotifyLeave(GameState state)
    {
        var handler = OnLeaveStateNotify;
        if (handler != null)
        {
            handler(state);
        }
    }

    /// <summary>
    /// 第一段是根状态名，其余各段逐级是子状态名。路径上已进入的状态不会重新进入，只有最后一段总是进入。
    /// </summary>
    public static void ChangeGameState(string absolutePath)
    {
        var segments = GameState.SplitPath(absolutePath);
        if (segments.Length == 0)
        {
            Debug.LogWarning("GameStateHelper ChangeGameState: empty path.");
            return;
        }

        var root = FindRoot(segments[0]);
        if (root == null)
        {
            Debug.LogWarning("GameStateHelper ChangeGameState: no root state " + absolutePath);
            return;
        }

        if (segments.Length == 1)
        {
            // A one-segment path only ensures the root is entered; the root is not re-entered when
            // already active.
            root.EnsureEntered();
            return;
        }
        // Rejoins the rest of the path, e.g. "/App/Patient/Edit" becomes "Patient/Edit" on root
        // App.
        root.ChangeGameState(string.Join("/", segments, 1, segments.Length - 1));
    }

    /// <summary>
    /// 先查登记表；没有（根物体未激活过、Awake 没跑）就在已加载的场景里找，未激活的也算。
    /// </summary>
    static GameState FindRoot(string rootName)
    {
        GameState root;
        // Unity's overloaded null comparison makes a destroyed registered root fall through to the
        // scene search.
        if (roots.TryGetValue(rootName, out root) && root != null)
        {
            return root;
        }

        foreach (var state in Resources.FindObjectsOfTypeAll<GameState>())
        {
            // FindObjectsOfTypeAll also returns assets such as prefabs; requiring a loaded scene
            // limits the match to scene instances.
            if (state != null && state.name == rootName && state.Parent == null && state.gameObject.scene.isLoaded)
            {
                roots[rootName] = state;
                return state;
            }
        }
        return null;
    }
}
