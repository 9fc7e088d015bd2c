// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and its event system
// (UnityEngine.EventSystems): the controls keep their values and fire their listeners when a value
// changes, as in Unity; nothing is drawn, and the graphic raycaster hits nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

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

    public class Toggle : Selectable
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        string current = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        /// <summary>The host's part: true while the player is typing into the field.</summary>
        public bool isFocused { get; set; }

        public string text
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        Text caption;
        int current;

        /// <summary>The label that shows the chosen option.</summary>
        public Text captionText
        {
            get
            {
                // On first read, this stub builds a Label child with a Text and fills it; in
                // Unity, captionText is simply the assigned reference and may be null.
                if (caption == null)
                {
                    var label = new GameObject("Label", typeof(RectTransform));
                    label.transform.SetParent(transform, false);
                    caption = label.AddComponent<Text>();
                    RefreshShownValue();
                }
                return caption;
            }
        }

        public int value
        {
            get => current;
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> optionList)
        {
            options.AddRange(optionList.Select(o => new OptionData(o)));
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (caption != null) caption.text = options.Count > current ? options[current].text : "";
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>
        /// Empty body: nothing is appended, whereas Unity's raycaster adds the UI graphics under
        /// the pointer position.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
