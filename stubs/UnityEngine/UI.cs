// Stand-in for Unity's UI module, UnityEvents and pointer events. Not Unity's code; only what SenseCom's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1
        }

        public InputButton button;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Scrollbar : Behaviour { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    /// <summary> A slider whose value stays within minValue..maxValue (whole numbers if asked). </summary>
    public class Slider : Behaviour
    {
        [SerializeField] private float min = 0f;
        [SerializeField] private float max = 1f;
        [SerializeField] private bool whole;
        [SerializeField] private float current;

        public float minValue
        {
            get { return min; }
            set { min = value; this.value = current; }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = current; }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set { whole = value; this.value = current; }
        }

        public float value
        {
            get { return current; }
            set
            {
                // Setting the value raises no event here, where Unity's Slider also invokes
                // onValueChanged when the value changes.
                float v = Math.Min(Math.Max(value, min), max);
                current = whole ? (float)Math.Round(v) : v;
            }
        }
    }
}
