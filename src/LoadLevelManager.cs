/*
 * Relays loading-screen notifications through two static events. The Do methods raise them only
 * when showLoading is true and at least one handler is subscribed.
 */
using System;

/// <summary>
/// 加载界面（Loading）的通知：开始加载时显示，加载完成时关闭。
/// </summary>
public static class LoadLevelManager
{
    public static event Action<string> OnLoadingLevelStart;
    public static event Action<string> OnLoadingLevelClose;

    /// <param name="showLoading">是否通知显示加载界面</param>
    public static void DoLoadingLevelStart(string levelName, bool showLoading)
    {
        // An event with no subscribers is null, so this check avoids invoking an empty delegate.
        if (showLoading && OnLoadingLevelStart != null)
        {
            OnLoadingLevelStart(levelName);
        }
    }

    /// <param name="showLoading">是否通知关闭加载界面</param>
    public static void DoLoadingLevelClose(string levelName, bool showLoading)
    {
        if (showLoading && OnLoadingLevelClose != null)
        {
            OnLoadingLevelClose(levelName);
        }
    }
}
