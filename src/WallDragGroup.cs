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
        if (controllers == null || controllers.Length != childPositions.Count)
        {
            return;
        }

        System.Random rd = new System.Random();
        List<Vector3> sourceList = new List<Vector3>();

        foreach (var position in childPositions)
        {
            sourceList.Insert(rd.Next(sourceList.Count + 1), position);
        }

        for (int i = 0; i < controllers.Length; i++)
        {
            var controller = controllers[i];
            controller.transform.localPosition = sourceList.ElementAt(i);

            controller.BackOriginPos();
        }
    }
}
