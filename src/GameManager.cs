/*
 * Keeps a static play flag and a static list of IGameCallback behaviours. Start rebuilds the list
 * from the enabled MonoBehaviours that implement the interface. Play and Stop set the flag and
 * call OnGamePlay or OnGameStop on each listed callback, while Pause and Continue only change the
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : UnitySingleton<GameManager>
{
    public static List<IGameCallback> GameCallbacks = new List<IGameCallback>();

    public static bool IsPlaying
    {
        get;
        private set;
    }

	void Start ()
    {
        GameCallbacks.Clear();
        IsPlaying = false;

        // Only behaviours on active objects are found when Start runs, so ones created or enabled
        // later never receive callbacks.
        MonoBehaviour[] monoBehaviours = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
        foreach (MonoBehaviour monoBehaviour in monoBehaviours)
        {
            if (typeof(IGameCallback).IsAssignableFrom(monoBehaviour.GetType()) && monoBehaviour.enabled)
            {
                GameCallbacks.Add((IGameCallback)monoBehaviour);
            }
        }
    }

    /// <summary>
    /// Calls next once for each listed callback, in list order.
    /// </summary>
    public static void ErgodicGameCallback(System.Action<IGameCallback> next)
    {
        foreach (IGameCallback gameCallback in GameCallbacks)
        {
            next(gameCallback);
        }
    }

    public static void Play()
    {
        IsPlaying = true;
        ErgodicGameCallback(delegate(IGameCallback gameCallback)
        {
            gameCallback.OnGamePlay();
        });
    }

    public static void Stop()
    {
        IsPlaying = false;
        ErgodicGameCallback(delegate(IGameCallback gameCallback)
        {
            gameCallback.OnGameStop();
        });
    }

    public static void Pause()
    {
        IsPlaying = false;
    }

    public static void Continue()
    {
        IsPlaying = true;
    }
}
