// Stand-in for the TextMeshPro package: text components that hold their text and alpha, and a
// dropdown whose value change raises onValueChanged. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float alpha { get => color.a; set => color.a = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [SerializeField] int current;
        public string captionText;

        public int value
        {
            get => current;
            set
            {
                int v = System.Math.Clamp(value, 0, System.Math.Max(0, options.Count - 1));
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions() { options.Clear(); current = 0; captionText = ""; }
        /// <summary>
        /// The caption stays as it was, while TextMeshPro's AddOptions also refreshes the shown
        /// value.
        /// </summary>
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
        public void RefreshShownValue() => captionText = current < options.Count ? options[current].text : "";
    }
}
