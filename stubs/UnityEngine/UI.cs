// Stand-in for the game engine: events, UI components and pointer interfaces the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners as the inspector keeps them: a call and, where the inspector gives one, its fixed argument.
    /// </summary>
    public abstract class UnityEventBase
    {
        private List<(Delegate call, object[] args)> calls = new List<(Delegate, object[])>();

        protected void AddCall(Delegate call, object[] args)
        {
            calls.Add((call, args));
        }

        protected void InvokeCalls(object[] dynamicArgs)
        {
            foreach ((Delegate call, object[] args) in calls.ToList())
            {
                try
                {
                    call.DynamicInvoke(args ?? (call.Method.GetParameters().Length == 0 ? new object[0] : dynamicArgs));
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        /// <summary>
        /// A copy whose listeners on an object of a copied hierarchy call that object's copy.
        /// </summary>
        internal UnityEventBase CopyWith(Func<object, object> mapTarget)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(c => (c.call.Target == null ? c.call
                : Delegate.CreateDelegate(c.call.GetType(), mapTarget(c.call.Target), c.call.Method), c.args)).ToList();
            return copy;
        }

        public void AddListener(UnityAction call)
        {
            AddCall(call, null);
        }

        /// <summary>
        /// A call with a fixed argument, as the inspector wires one.
        /// </summary>
        public void AddListener(UnityAction<int> call, int argument)
        {
            AddCall(call, new object[] { argument });
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokeCalls(new object[0]);
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call, null);
        }

        public void Invoke(T0 arg0)
        {
            InvokeCalls(new object[] { arg0 });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;

        /// <summary>
        /// The stand-in's font is ten units a character.
        /// </summary>
        public float preferredWidth
        {
            get { return (text ?? string.Empty).Length * 10f; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// In this stub fillAmount is a plain field that keeps any value, while Unity's Image
        /// clamps it to 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool on;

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
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field here that raises no event, while setting Unity's InputField.text sends its
        /// onValueChanged.
        /// </summary>
        public string text = string.Empty;
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// A plain field here, so setting it moves nothing, while in Unity this property reads and
        /// moves the content within the viewport.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
    }
}
