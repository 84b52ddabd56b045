// Stand-in for the Unity engine's UI controls (UnityEngine.UI): Selectable, Button, Toggle, Slider,
// Scrollbar and Dropdown keep their state and fire their events when it changes. No input reaches
// them by itself: a host clicks a button with onClick.Invoke() or OnPointerClick, or sets values.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool interactableState = true;
        [SerializeField] private Graphic graphic;

        public bool interactable
        {
            get { return interactableState; }
            set { interactableState = value; }
        }

        /// <summary>The graphic tinted by the control; the one on the same object unless set.</summary>
        public Graphic targetGraphic
        {
            get
            {
                if (graphic == null)
                {
                    // A blank prefab's control has the Image the editor gives every new one.
                    graphic = GetComponent<Graphic>() ?? (gameObject.isPlaceholder ? GetComponent<Image>() : null);
                }
                return graphic;
            }
            set { graphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        /// <summary>
        /// Unlike Unity, where interaction also needs every enclosing CanvasGroup to allow it, this
        /// stub returns only the interactable flag.
        /// </summary>
        public virtual bool IsInteractable() => interactableState;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked ?? (clicked = new ButtonClickedEvent()); }
            set { clicked = value; }
        }

        /// <summary>A click: fires onClick if the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored, so any call counts as a click; Unity's button only reacts
            // to the left pointer button.
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool on;
        [SerializeField] private ToggleEvent changed = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return changed ?? (changed = new ToggleEvent()); }
            set { changed = value; }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private RectTransform fill;
        [SerializeField] private float min;
        [SerializeField] private float max = 1f;
        [SerializeField] private float current;
        [SerializeField] private SliderEvent changed = new SliderEvent();

        public RectTransform fillRect
        {
            get { return fill; }
            set { fill = value; }
        }

        public SliderEvent onValueChanged
        {
            get { return changed ?? (changed = new SliderEvent()); }
            set { changed = value; }
        }

        /// <summary>Changing a bound brings value back inside it (firing onValueChanged).</summary>
        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                this.value = current;
            }
        }

        /// <summary>Clamped to [minValue, maxValue]; fires onValueChanged when it changes.</summary>
        public virtual float value
        {
            get { return current; }
            set
            {
                // Unlike Unity, which also moves fillRect's anchors to show the value, this stub
                // never touches the fill rect.
                float clamped = Mathf.Clamp(value, min, max);
                if (clamped == current)
                {
                    return;
                }
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string label;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                label = text;
            }

            public string text
            {
                get { return label; }
                set { label = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text caption;
        [SerializeField] private List<OptionData> optionList = new List<OptionData>();
        [SerializeField] private int selected;
        [SerializeField] private DropdownEvent changed = new DropdownEvent();

        /// <summary>Shows the selected option's text.</summary>
        public Text captionText
        {
            get { return caption; }
            set
            {
                caption = value;
                RefreshShownValue();
            }
        }

        public List<OptionData> options
        {
            get { return optionList ?? (optionList = new List<OptionData>()); }
            set
            {
                optionList = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return changed ?? (changed = new DropdownEvent()); }
            set { changed = value; }
        }

        /// <summary>Index of the selected option, kept within the options; ignored while there are
        /// none. Fires onValueChanged when it changes.</summary>
        public int value
        {
            get { return selected; }
            set
            {
                if (options.Count == 0)
                {
                    return;
                }
                int index = Mathf.Clamp(value, 0, options.Count - 1);
                if (index == selected)
                {
                    return;
                }
                selected = index;
                RefreshShownValue();
                onValueChanged.Invoke(selected);
            }
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string text in texts)
            {
                options.Add(new OptionData(text));
            }
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> list)
        {
            options.AddRange(list);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (caption != null)
            {
                // When the stored index is past the options, the caption goes blank here; Unity
                // instead clamps the index and shows the last option.
                caption.text = selected < options.Count ? options[selected].text : "";
            }
        }
    }
}
