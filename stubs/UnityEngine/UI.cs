// Stand-in for Unity's UI components (UnityEngine.UI and the canvas group): state only, no drawing.
namespace UnityEngine
{
    /// <summary>
    /// Holds UI state only; Slider.value is not clamped again when minValue or maxValue change,
    /// unlike Unity's Slider.
    /// </summary>
    public class CanvasGroup : Behaviour { public float alpha = 1; }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Rect uvRect = new Rect(0, 0, 1, 1); }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Toggle : Behaviour { public bool isOn; }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        [SerializeField] float current;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        /// <summary>Kept between minValue and maxValue.</summary>
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
