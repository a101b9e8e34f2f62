// Stands in for SpringGUI's PieGraph (namespace SpringGUI, a uGUI chart widget that draws the
// injected values as slices of a pie, each in its colour). Drawing is not rebuilt: the graph holds
// the data it is given, each Inject replacing the data before; values given without colours keep
// the default colour.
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

        public void Inject(Pies data)
        {
            Inject(data.Data);
        }

        public void Inject(List<PieData> data)
        {
            pies.Clear();
            pies.AddRange(data);
        }

        public void Inject(List<float> values, List<Color> colors)
        {
            var data = new List<PieData>();
            for (int i = 0; i < values.Count; i++)
            {
                data.Add(new PieData(values[i], colors != null ? colors[i] : default(Color)));
            }
            Inject(data);
        }

        public void Inject(List<float> values)
        {
            Inject(values, null);
        }
    }
}
