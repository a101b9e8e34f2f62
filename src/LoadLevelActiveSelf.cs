/*
 * Makes its own GameObject visible only during level loading: it subscribes to LoadLevelManager's
 * start and close events, then hides itself until those events switch it.
 */
using UnityEngine;

public class LoadLevelActiveSelf : MonoBehaviour
{

    void Start()
    {
        LoadLevelManager.OnLoadingLevelStart += OnLoadingLevelStart;
        LoadLevelManager.OnLoadingLevelClose += OnLoadingLevelClose;

        // Subscribing comes before deactivating, so the handlers stay attached while inactive and
        // the start event can turn the object back on.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        LoadLevelManager.OnLoadingLevelStart -= OnLoadingLevelStart;
        LoadLevelManager.OnLoadingLevelClose -= OnLoadingLevelClose;
    }

    void OnLoadingLevelStart(string sceneName)
    {
        gameObject.SetActive(true);
    }

    void OnLoadingLevelClose(string sceneName)
    {
        gameObject.SetActive(false);
    }
}
