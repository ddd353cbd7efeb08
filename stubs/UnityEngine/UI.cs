// Stand-in for Unity's UI module (UnityEngine.UI): buttons, texts, images, sliders and scroll
// views as plain state; the player shows them on standard output and turns typed lines into clicks.
using System;

namespace UnityEngine.UI
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color { a = 1f };
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color { a = 1f };
    }

    public class Slider : Behaviour
    {
        float current;
        public UnityEvent onValueChanged = new UnityEvent();

        public float value
        {
            get { return current; }
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke();
                }
            }
        }
    }

    public class ScrollRect : Behaviour { }
}
