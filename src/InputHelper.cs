using UnityEngine;

public class InputHelper : UnitySingleton<InputHelper>
{
    public float SameKeyIntervalTime = 0.15f;
    private KeyCode lastKey;
    private float lastTime;

    /// <summary>
    /// Blocks a repeat of the same key within SameKeyIntervalTime and then clears lastKey, so the
    /// next press passes. lastTime changes only when the key differs. For example, A at 0.00, then
    /// A at 0.10, is blocked at an interval of 0.15.
    /// </summary>
    public bool DoCanPress(KeyCode key)
    {
        if (lastKey == key)
        {
            if (Time.time - lastTime < SameKeyIntervalTime)
            {
                Debug.Log("InputHelper DoCanPress Pass.");
                lastKey = KeyCode.None;
                return false;
            }
        }
        else
        {
            lastKey = key;
            lastTime = Time.time;
        }

        return true;
    }
    /// <summary>
    /// Every press passes when there is no InputHelper instance.
    /// </summary>
    public static bool CanPress(KeyCode key)
    {
        if (UnitySingleton<InputHelper>.Instance == null)
        {
            return true;
        }

        return UnitySingleton<InputHelper>.Instance.DoCanPress(key);
    }

    /// <summary>
    /// The debounce check runs before the input is read, so every call records the key even when
    /// the key is not pressed.
    /// </summary>
    public static bool GetKey(KeyCode key)
    {
        if (!CanPress(key))
        {
            return false;
        }
        return Input.GetKey(key);
    }
    public static bool GetKeyUp(KeyCode key)
    {
        if (!CanPress(key))
        {
            return false;
        }
        return Input.GetKeyUp(key);
    }

    public static bool GetKeyDown(KeyCode key)
    {
        if (!CanPress(key))
        {
            return false;
        }
        return Input.GetKeyDown(key);
    }
}
