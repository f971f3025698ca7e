// Stand-in for Unity's UI module (UnityEngine.UI), written for this project: Text, Image, Slider and
// Button keep the state the scripts set; nothing is drawn. The host reads them to show the screen.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        float current;
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}
