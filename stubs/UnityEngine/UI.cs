// Stand-in for Unity's UnityEngine.UI components. They keep what the scripts set; nothing is drawn.
// A button, slider or input field runs the handler the scene binds to it.
// Written from what src/ and the scenes use; not Unity's code.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : Behaviour
    {
        public Action onClick;
    }

    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        public Action onValueChanged;
        float current;

        // A change, from the scripts or the player, runs the bound handler.
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged?.Invoke();
            }
        }
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class InputField : Behaviour
    {
        public Text textComponent;

        public string text
        {
            get => textComponent.text;
            set => textComponent.text = value;
        }
    }
}
