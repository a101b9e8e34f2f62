// Stands in for SpringGUI's PieGraph (namespace SpringGUI, a uGUI chart widget): a UI Graphic that
// draws the injected values as slices of a pie filling its rect, each slice's angle in proportion
// to its value, in its colour (values given without colours get evenly spread hues). Each Inject
// replaces the data shown. Negative values count as zero. The engine stand-in draws nothing, so the
// pie is kept as slices.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SpringGUI
{
    public class PieData
    {
        public float Value;
        public Color Color;

        public PieData(float value, Color color)
        {
            Value = value;
            Color = color;
        }
    }

    public class Pies
    {
        public List<PieData> Data;

        public Pies(List<PieData> data)
        {
            Data = data;
        }
    }

    public class PieGraph : MaskableGraphic
    {
        readonly List<PieData> pies = new List<PieData>();
        readonly List<Slice> slices = new List<Slice>();

        public void Inject(Pies data)
        {
            Inject(data != null ? data.Data : null);
        }

        public void Inject(List<PieData> data)
        {
            pies.Clear();
            if (data != null)
            {
                foreach (var d in data)
                {
                    if (d != null) pies.Add(d);
                }
            }
            Rebuild();
        }

        public void Inject(List<float> values, List<Color> colors)
        {
            var data = new List<PieData>();
            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    Color c = colors != null && i < colors.Count ? colors[i] : Hue((float)i / values.Count);
                    data.Add(new PieData(values[i], c));
                }
            }
            Inject(data);
        }

        public void Inject(List<float> values)
        {
            Inject(values, null);
        }

        static Color Hue(float h)
        {
            // Hue h in [0,1) at saturation 0.6 and value 0.9.
            float v = 0.9f, s = 0.6f;
            float x = h * 6f;
            int sector = (int)x % 6;
            float f = x - Mathf.Floor(x);
            float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
            switch (sector)
            {
                case 0: return new Color(v, t, p, 1f);
                case 1: return new Color(q, v, p, 1f);
                case 2: return new Color(p, v, t, 1f);
                case 3: return new Color(p, q, v, 1f);
                case 4: return new Color(t, p, v, 1f);
                default: return new Color(v, p, q, 1f);
            }
        }

        // The pie as slices (start angle and sweep in degrees, clockwise from twelve o'clock) around
        // the rect's centre with the largest radius that fits. Rebuilt after each Inject.
        void Rebuild()
        {
            slices.Clear();
            float total = 0f;
            foreach (var d in pies) total += Mathf.Max(0f, d.Value);
            if (total <= 0f) return;
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(-100f, -100f, 200f, 200f);
            radius = Mathf.Min(r.width, r.height) * 0.5f;
            centre = r.center;
            float start = 0f;
            foreach (var d in pies)
            {
                float sweep = Mathf.Max(0f, d.Value) / total * 360f;
                slices.Add(new Slice(start, sweep, d.Color));
                start += sweep;
            }
        }

        float radius;
        Vector2 centre;

        struct Slice
        {
            public float Start, Sweep;
            public Color Color;

            public Slice(float start, float sweep, Color color)
            {
                Start = start; Sweep = sweep; Color = color;
            }
        }
    }
}
