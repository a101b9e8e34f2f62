/*
 * Keeps this object alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
