// Scene "SpringGUI": the SpringGUI example scripts on their widgets. FunctionalGraphExample plots
// sin, cos, log10 and abs on a FunctionalGraph; PieGraphExample fills a PieGraph from its four data
// sets; DatePickerExample holds a DatePicker (typed into its Input) and a month Calendar.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static HostScenes.AppKit;
using static HostScenes.SceneKit;

namespace HostScenes
{
    public static class SpringGUIScenes
    {
        public static void Register()
        {
            StandIn.Engine.RegisterScene("SpringGUI", () =>
            {
                Add<EventSystem>(Go("EventSystem"));
                GameObject canvas = Go("Canvas");
                Add<Canvas>(canvas);

                GameObject graph = Go("FunctionalGraph", canvas);
                Add<FunctionalGraphExample>(graph, ("FunctionalGraph", Add<SpringGUI.FunctionalGraph>(graph)));

                GameObject pie = Go("PieGraph", canvas);
                Add<PieGraphExample>(pie, ("PieGraph", Add<SpringGUI.PieGraph>(pie)));

                GameObject dates = Go("DatePicker", canvas);
                SpringGUI.DatePicker picker = DatePicker(dates, "Picker");
                GameObject cal = Go("Calendar", dates);
                Text month = Text(cal, "Month");
                Button prev = Btn(cal, "PrevMonth", "<");
                Button next = Btn(cal, "NextMonth", ">");
                GameObject days = Go("Days", cal);
                for (int i = 0; i < 42; i++)
                {
                    Button day = Button(days, "Cell" + i);
                    Add<DayButton>(day.gameObject, ("DayText", Text(day.gameObject, "Text")));
                }
                Calendar calendar = Add<Calendar>(cal, ("MonthText", month), ("PrevMonthButton", prev), ("NextMonthButton", next));
                Add<DatePickerExample>(dates, ("DatePicker", picker), ("Calendar", calendar));
            });
        }
    }
}
