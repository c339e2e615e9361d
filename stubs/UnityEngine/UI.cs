// Stand-in for Unity's UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle, Slider, InputField.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public virtual void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";

        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;

        /// <summary>Placeholder sprites are 100 x 100.</summary>
        public override void SetNativeSize()
        {
            ((RectTransform)transform).sizeDelta = new Vector2(100, 100);
        }
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Invokes onClick on every click; Unity's Button first checks that the button is
            // active and interactable and that the left button was pressed.
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Flips on any click with no interactable or pointer-button check, and no toggle group
            // is consulted, unlike Unity's Toggle.
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        private float max = 1f;
        private float current;

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = current; }
        }

        /// <summary>Clamped to 0..maxValue.</summary>
        public float value
        {
            get { return current; }
            set { current = value < 0 ? 0 : value > max ? max : value; }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string current = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        /// <summary>Setting a new text fires onValueChanged.</summary>
        public string text
        {
            get { return current; }
            set
            {
                string next = value ?? "";
                if (current != next)
                {
                    current = next;
                    onValueChanged.Invoke(next);
                }
            }
        }
    }
}
