/*
 * Feeds four float functions to a FunctionalGraph on Start, each with its own color and a value of
 * 2: sine and cosine one at a time, then log10 and absolute value together as one list.
 */
#pragma warning disable 162

using System.Collections.Generic;
using UnityEngine;
using SpringGUI;

public class FunctionalGraphExample : MonoBehaviour
{
    public FunctionalGraph FunctionalGraph;

    void Start()
    {
        // Single Injection
        FunctionalGraph.Inject(Mathf.Sin, Color.red, 2f);
        FunctionalGraph.Inject(new FunctionFormula(Mathf.Cos, Color.green, 2f));

        // Batch Injection
        FunctionalGraph.Inject(new List<FunctionFormula>()
        {
            new FunctionFormula(Mathf.Log10, Color.yellow, 2f),
            new FunctionFormula(Mathf.Abs, Color.cyan, 2f),
        });
    }
}
