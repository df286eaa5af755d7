// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, CanvasGroup): UI components holding their state.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added while a prefab is built stand for the ones set in the editor: Instantiate copies
    /// them, re-pointed at the clone (see Cloner). Listeners added at run time are not copied, as in Unity.
    /// </summary>
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> _persistentCalls = new List<Delegate>();
        [NonSerialized] internal List<Delegate> _runtimeCalls = new List<Delegate>();

        internal UnityEventBase Copy(Converter<Delegate, Delegate> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy._persistentCalls = _persistentCalls.ConvertAll(remap);
            copy._runtimeCalls = new List<Delegate>();
            return copy;
        }

        internal void Add(Delegate call)
        {
            (EngineHost.InPrefabScope ? _persistentCalls : _runtimeCalls).Add(call);
        }

        internal Delegate[] Calls()
        {
            var calls = new List<Delegate>(_persistentCalls);
            calls.AddRange(_runtimeCalls);
            return calls.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine
{
    /// <summary>Marks a private field as serialised: Instantiate copies it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Alpha 0 on it or on a parent hides the object in EngineHost.Dump.</summary>
    public sealed class CanvasGroup : Behaviour, IRectComponent
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour, IRectComponent
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        /// <summary>
        /// Stored as given here, not clamped to the 0 to 1 range as Unity's Image does.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public TextAnchor alignment { get; set; }
    }

    /// <summary>The console uses only interactable and enabled ones.</summary>
    public class Selectable : MonoBehaviour, IRectComponent
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Does nothing in this stub; Unity makes the selectable the EventSystem's current
        /// selection.
        /// </summary>
        public void Select()
        {
        }
    }

    public class Button : Selectable
    {
        private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Toggle : Selectable
    {
        private readonly UnityEvent<bool> _onValueChanged = new UnityEvent<bool>();
        private bool _isOn;

        public UnityEvent<bool> onValueChanged
        {
            get { return _onValueChanged; }
        }

        /// <summary>Setting a different value fires onValueChanged.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    _onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        private readonly UnityEvent<float> _onValueChanged = new UnityEvent<float>();
        private float _value;
        private float _minValue;
        private float _maxValue = 1f;

        public UnityEvent<float> onValueChanged
        {
            get { return _onValueChanged; }
        }

        /// <summary>Clamped to the range; a change fires onValueChanged. Changing the range re-clamps the value.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                var clamped = Math.Min(Math.Max(value, _minValue), _maxValue);
                if (_value != clamped)
                {
                    _value = clamped;
                    _onValueChanged.Invoke(clamped);
                }
            }
        }

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                this.value = _value;
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }
    }

    public class InputField : Selectable
    {
        private readonly UnityEvent<string> _onValueChanged = new UnityEvent<string>();
        private readonly UnityEvent<string> _onEndEdit = new UnityEvent<string>();
        private string _text = string.Empty;

        public UnityEvent<string> onValueChanged
        {
            get { return _onValueChanged; }
        }

        public UnityEvent<string> onEndEdit
        {
            get { return _onEndEdit; }
        }

        /// <summary>A change fires onValueChanged; the console's `type` fires onEndEdit too.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text != value)
                {
                    _text = value;
                    _onValueChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Does nothing here; in Unity it focuses the field so it takes typed input.
        /// </summary>
        public void ActivateInputField()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
