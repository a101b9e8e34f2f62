/*
 * Unloads every loaded scene except the one holding this manager and those named in
 * keepSceneNames. A null list keeps none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 清理场景：卸载已加载的场景中不保留的那些（本管理器所在的场景总是保留）。
/// </summary>
public class MySceneManager : UnitySingleton<MySceneManager>
{
    public void CleanSceneItem(string[] keepSceneNames)
    {
        var keep = keepSceneNames ?? new string[0];
        var unloadScenes = new List<Scene>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (!scene.isLoaded || scene == gameObject.scene || Array.IndexOf(keep, scene.name) >= 0)
            {
                continue;
            }
            unloadScenes.Add(scene);
        }

        // Unloading waits until the scan is done so the index loop over sceneCount is not
        // disturbed. UnloadSceneAsync returns before the scenes are actually gone.
        foreach (var scene in unloadScenes)
        {
            Debug.Log("MySceneManager Unload: " + scene.name);
            SceneManager.UnloadSceneAsync(scene);
        }
    }
}
