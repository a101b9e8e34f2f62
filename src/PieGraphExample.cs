#pragma warning disable 162

using System.Collections.Generic;
using UnityEngine;
using SpringGUI;

public class PieGraphExample : MonoBehaviour
{
    public PieGraph PieGraph;

    /// <summary>
    /// Demonstrates four Inject overloads: a Pies object, a PieData list, values with matching
    /// colors, and values alone without colors.
    /// </summary>
    void Start()
    {
        // Store Pie Raw Data - Data
        PieGraph.Inject(new Pies(new List<PieData>()
        {
            new PieData(26f, Color.white),
        }));

        // Store Pie Raw Data - Description
        PieGraph.Inject(new List<PieData>()
        {
            new PieData(22f, Color.magenta),
            new PieData(15f, Color.red),
        });

        // Store different Pie Raw Data 
        PieGraph.Inject(new List<float>() { 12f, 10f }, new List<Color>() { Color.blue, Color.black });

        // Store Pie Raw Data - But do not provide colors
        PieGraph.Inject(new List<float>() { 8f, 7f });
    }
}
