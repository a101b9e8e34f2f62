/*
 * Rotates the object by eulerAngles on every physics step, so its speed follows the fixed
 * timestep.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public Vector3 eulerAngles;
    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        transform.Rotate(eulerAngles);
    }
}
