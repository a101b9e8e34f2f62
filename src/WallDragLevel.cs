/*
 * Holds per-level data for the drag game. IsRight can be set only once per instance; after that,
 * IsSet blocks further changes, so a level's first result sticks.
 */
using System;
using UnityEngine;

[Serializable]
public class WallDragLevel
{
    public string LevelName;
    public Vector3 LevelPosition;

    bool isRight = false;

    public bool IsSet { get; private set; }

    public bool IsRight { 
        get => isRight;
        set {
            if(IsSet)
            {
                return;
            }

            isRight = value;
            IsSet = true;
        }
    }
}
