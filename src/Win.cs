/*
 * Registers its window with UIRoot on start and closes it on request.
 */
using UnityEngine;

public class Win : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        UIRoot.Show(gameObject);
    }

    public void Close()
    {
        UIRoot.Close(gameObject);
    }
}
