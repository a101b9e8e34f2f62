/*
 * Debounces key presses, so the same key reported again less than SameKeyIntervalTime seconds
 * after it was recorded is refused. The static GetKey, GetKeyUp and GetKeyDown read Unity input
 * first and then ask the singleton instance through CanPress. If there is no instance, every press
 * passes.
 */
using UnityEngine;

public class InputHelper : UnitySingleton<InputHelper>
{
    public float SameKeyIntervalTime = 0.15f;
    private KeyCode lastKey;
    private float lastTime;

    /// <summary>
    /// A different key becomes the recorded key, with the current time. With the 0.15 default: key
    /// A at 1.00 is recorded, A again at 1.10 is refused and the record is cleared, and A at 1.12
    /// then counts as a new key.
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
    public static bool CanPress(KeyCode key)
    {
        if (UnitySingleton<InputHelper>.Instance == null)
        {
            return true;
        }

        return UnitySingleton<InputHelper>.Instance.DoCanPress(key);
    }

    /// <summary>
    /// The input is read first, so the debounce check only records keys that are pressed.
    /// </summary>
    public static bool GetKey(KeyCode key)
    {
        if (!Input.GetKey(key))
        {
            return false;
        }
        return CanPress(key);
    }
    public static bool GetKeyUp(KeyCode key)
    {
        if (!Input.GetKeyUp(key))
        {
            return false;
        }
        return CanPress(key);
    }

    public static bool GetKeyDown(KeyCode key)
    {
        if (!Input.GetKeyDown(key))
        {
            return false;
        }
        return CanPress(key);
    }
}
