/*
 * Shows the listed objects while a level-loading screen is open and hides them when it closes,
 * listening to LoadLevelManager's static loading events from Start until OnDestroy.
 */
using UnityEngine;

public class LoadLevelActive : MonoBehaviour
{

    public GameObject[] targetGameObjects;
    void Start()
    {
        LoadLevelManager.OnLoadingLevelStart += OnLoadingLevelStart;
        LoadLevelManager.OnLoadingLevelClose += OnLoadingLevelClose;
    }

    void OnDestroy()
    {
        // The events are static, so without these removals they would keep calling into this
        // destroyed component.
        LoadLevelManager.OnLoadingLevelStart -= OnLoadingLevelStart;
        LoadLevelManager.OnLoadingLevelClose -= OnLoadingLevelClose;
    }

    void OnLoadingLevelStart(string sceneName)
    {
        foreach (var item in targetGameObjects)
        {
            item.SetActive(true);
        }
    }

    void OnLoadingLevelClose(string sceneName)
    {
        foreach (var item in targetGameObjects)
        {
            item.SetActive(false);
        }
    }
}
