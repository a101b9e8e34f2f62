// Stands in for SpringGUI's DatePicker (namespace SpringGUI, a uGUI date picker widget): holds the
// picked date as DateTime, today (midnight) until a date is picked, and shows it in DateText; a
// date that its form already put in DateText stays shown until one is picked. The date is picked by
// typing it into DateInput ("yyyy-MM-dd", optionally with a time "HH:mm"); text that is not a date
// is refused and the shown value stays.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace SpringGUI
{
    public class DatePicker : MonoBehaviour
    {
        public InputField DateInput;
        public Text DateText;

        DateTime value;
        bool hasValue;

        public DateTime DateTime
        {
            get { return hasValue ? value : DateTime.Today; }
            set
            {
                this.value = value;
                hasValue = true;
                Show();
            }
        }

        void Awake()
        {
            if (!hasValue && (DateText == null || DateText.text == "")) DateTime = DateTime.Today;
            if (DateInput != null) DateInput.onEndEdit.AddListener(Pick);
        }

        void Pick(string text)
        {
            DateTime picked;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out picked))
            {
                DateTime = picked;
            }
            else if (hasValue)
            {
                Show();
            }
        }

        void Show()
        {
            string shown = value.TimeOfDay == TimeSpan.Zero ? value.ToString("yyyy-MM-dd") : value.ToString("yyyy-MM-dd HH:mm");
            if (DateText != null) DateText.text = shown;
            if (DateInput != null && DateInput.text != shown) DateInput.text = shown;
        }
    }
}
