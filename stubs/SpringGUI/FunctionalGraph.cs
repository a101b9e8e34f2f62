// Stands in for SpringGUI's FunctionalGraph (namespace SpringGUI, a uGUI graph widget that plots
// the injected functions y = f(x), each in its colour and width). Drawing is not rebuilt: the graph
// holds the formulas it is given.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SpringGUI
{
    public class FunctionFormula
    {
        public Func<float, float> Formula;
        public Color FormulaColor;
        public float Thickness;

        public FunctionFormula(Func<float, float> formula, Color formulaColor, float thickness)
        {
            Formula = formula;
            FormulaColor = formulaColor;
            Thickness = thickness;
        }
    }

    public class FunctionalGraph : MaskableGraphic
    {
        readonly List<FunctionFormula> formulas = new List<FunctionFormula>();

        public void Inject(Func<float, float> formula, Color color, float thickness)
        {
            Inject(new FunctionFormula(formula, color, thickness));
        }

        public void Inject(FunctionFormula formula)
        {
            formulas.Add(formula);
        }

        public void Inject(List<FunctionFormula> list)
        {
            formulas.AddRange(list);
        }
    }
}
