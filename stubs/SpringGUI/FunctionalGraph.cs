// Stands in for SpringGUI's FunctionalGraph (namespace SpringGUI, a uGUI graph widget): a UI
// Graphic that plots the injected functions y = f(x) as line segments of their colour and width
// over its rect, with the origin at the rect's centre and XUnit / YUnit pixels per unit, plus the
// two axes. Points where f gives NaN or infinity, or that fall outside the rect, break the line.
// The engine stand-in draws nothing, so the plot is kept as segments.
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
        const float XUnit = 40f;
        const float YUnit = 40f;
        static readonly Color AxisColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        const float AxisThickness = 1f;
        // Distance in pixels between two sampled points of a curve.
        const float SamplePixels = 2f;

        readonly List<FunctionFormula> formulas = new List<FunctionFormula>();
        readonly List<Segment> segments = new List<Segment>();

        public void Inject(Func<float, float> formula, Color color, float thickness)
        {
            Inject(new FunctionFormula(formula, color, thickness));
        }

        public void Inject(FunctionFormula formula)
        {
            if (formula == null || formula.Formula == null) return;
            formulas.Add(formula);
            Rebuild();
        }

        public void Inject(List<FunctionFormula> list)
        {
            if (list == null) return;
            foreach (var f in list) Inject(f);
        }

        // The plot as line segments in the rect's local space: the two axes, then each formula's
        // curve. Rebuilt after each Inject, as the widget redraws.
        void Rebuild()
        {
            segments.Clear();
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(-200f, -150f, 400f, 300f);
            Vector2 o = r.center;
            segments.Add(new Segment(new Vector2(r.xMin, o.y), new Vector2(r.xMax, o.y), AxisThickness, AxisColor));
            segments.Add(new Segment(new Vector2(o.x, r.yMin), new Vector2(o.x, r.yMax), AxisThickness, AxisColor));
            float step = SamplePixels;
            foreach (var f in formulas)
            {
                bool havePrev = false;
                Vector2 prev = Vector2.zero;
                for (float px = r.xMin; px <= r.xMax; px += step)
                {
                    float y = f.Formula((px - o.x) / XUnit);
                    float py = o.y + y * YUnit;
                    if (float.IsNaN(y) || float.IsInfinity(y) || py < r.yMin || py > r.yMax)
                    {
                        havePrev = false;
                        continue;
                    }
                    var p = new Vector2(px, py);
                    if (havePrev) segments.Add(new Segment(prev, p, f.Thickness, f.FormulaColor));
                    prev = p;
                    havePrev = true;
                }
            }
        }

        struct Segment
        {
            public Vector2 From, To;
            public float Width;
            public Color Color;

            public Segment(Vector2 from, Vector2 to, float width, Color color)
            {
                From = from; To = to; Width = width; Color = color;
            }
        }
    }
}
