/*
 * Loads the LevelName scene additively once, at Start. It sends the loading-start notice before
 * the asynchronous load and the close notice when the load completes or cannot start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Start 时把 LevelName 场景叠加加载（当前场景如 App 保留），加载期间显示加载界面。
/// 场景已加载则不再加载。
/// </summary>
public class LoadLevelOnStart : GameStateAction
{
    public string LevelName;

    protected virtual void Start()
    {
        if (string.IsNullOrEmpty(LevelName))
        {
            Debug.LogWarning("LoadLevelOnStart: LevelName is empty, " + name);
            return;
        }
        if (SceneManager.GetSceneByName(LevelName).isLoaded)
        {
            Debug.Log("LoadLevelOnStart: already loaded " + LevelName);
            return;
        }

        // The name is copied into a local so the completion handler closes with the name that was
        // actually loaded, even if LevelName changes meanwhile.
        string levelName = LevelName;
        LoadLevelManager.DoLoadingLevelStart(levelName, true);
        var operation = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
        if (operation == null)
        {
            Debug.LogError("LoadLevelOnStart: can not load " + levelName);
            // LoadSceneAsync gives null when the scene cannot be loaded, so the close notice is
            // sent here to pair with the start notice already sent.
            LoadLevelManager.DoLoadingLevelClose(levelName, true);
            return;
        }
        // 用 completed 事件关闭加载界面：本物体在加载中被隐藏也能关闭
        operation.completed += op => LoadLevelManager.DoLoadingLevelClose(levelName, true);
    }
}
