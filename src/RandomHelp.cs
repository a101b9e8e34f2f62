/*
 * Reseeds Unity's global random generator when this component wakes.
 */
using System;
using UnityEngine;

public class RandomHelp : MonoBehaviour
{
    void Awake()
    {
        // Millisecond ranges 0 to 999, giving at most 1000 seeds.
        UnityEngine.Random.seed=DateTime.Now.Millisecond;
    }

}
