/*
 * Gives each subclass a static Instance, set by Awake or else looked up lazily. Each closed
 * generic type has its own field.
 */
using UnityEngine;

/// <summary>
/// 单例基类：Instance 是 Awake 时记下的实例；没有时在已加载的场景里找（含未激活的物体），找不到返回 null。
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a destroyed instance triggers a new
            // search.
            if (instance == null)
            {
                instance = FindInLoadedScenes();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // A later Awake overwrites an earlier instance. this as T is null when a subclass names
        // another type as T.
        instance = this as T;
    }

    /// <summary>
    /// 先找激活的，再找未激活的；预制体（不属于任何已加载场景）不算。
    /// </summary>
    static T FindInLoadedScenes()
    {
        var active = FindObjectOfType<T>();
        if (active != null)
        {
            return active;
        }
        foreach (var item in Resources.FindObjectsOfTypeAll<T>())
        {
            if (item != null && item.gameObject.scene.isLoaded)
            {
                return item;
            }
        }
        return null;
    }
}
