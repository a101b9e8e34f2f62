/*
 * Groups a left and a right RandomChildPosition into one serializable pair.
 */
using System;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class RandomChildPos
{
    public RandomChildPosition left_RandomChildPosition;
    public RandomChildPosition right_RandomChildPosition;
}
