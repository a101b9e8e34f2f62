/*
 * Shuffles the local positions of its child drag controllers whenever it starts or is enabled. It
 * then makes each controller's new spot that controller's return point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WallDragGroup : MonoBehaviour
{
    WallDragController[] controllers;

    List<Vector3> childPositions = new List<Vector3>();

    void Start()
    {
        controllers = GetComponentsInChildren<WallDragController>();

        foreach (var controller in controllers)
        {
            childPositions.Add(controller.transform.localPosition);
        }

        RandomPosition();
    }

    void OnEnable()
    {
        RandomPosition();
    }

    public void RandomPosition()
    {
        // OnEnable runs before Start, so on the first enable controllers is still null and the
        // first shuffle comes from Start.
        if (controllers == null || controllers.Length != childPositions.Count)
        {
            return;
        }

        System.Random rd = new System.Random();
        List<Vector3> shuffledPositions = new List<Vector3>();

        foreach (var position in childPositions)
        {
            // Inserting each position at a random index from 0 to the current count gives every
            // order of positions an equal chance.
            shuffledPositions.Insert(rd.Next(shuffledPositions.Count + 1), position);
        }

        for (int i = 0; i < controllers.Length; i++)
        {
            var controller = controllers[i];
            controller.transform.localPosition = shuffledPositions.ElementAt(i);

            controller.BackOriginPos();
        }
    }
}
