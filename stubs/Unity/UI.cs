// Stand-in for Unity's UI (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems) and
// TextMesh Pro (TMPro): called members only. Inspector wiring is kept as persistent calls, which
// Instantiate points at the copied objects, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>A call set up in the inspector: a method of a target with a fixed argument, or,
    /// where none is given, the event's own argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object[] arguments;
    }

    [Serializable]
    public class UnityEventBase
    {
        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>Host: wires a call as the inspector would.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
            => calls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments });

        protected void InvokePersistent(object[] eventArguments)
        {
            foreach (PersistentCall call in calls.ToList())
            {
                MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(x => x.Name == call.methodName && x.GetParameters().Length <= Math.Max(call.arguments.Length, eventArguments.Length));
                object[] args = m.GetParameters().Length == 0 ? null : call.arguments.Length > 0 ? call.arguments : eventArguments;
                try
                {
                    m.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokePersistent(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokePersistent(new object[] { arg0 });
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string content = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting the text sends onValueChanged when it changes, as typing does.</summary>
        public string text
        {
            get => content;
            set
            {
                if (value == content) return;
                content = value ?? "";
                onValueChanged.Invoke(content);
            }
        }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        [Serializable] public class OptionData { public string text; }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        [SerializeField] int selected;
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>Choosing another option shows it in the caption and sends onValueChanged;
        /// choosing the shown one does nothing, as in TextMesh Pro.</summary>
        public int value
        {
            get => selected;
            set
            {
                if (value == selected || options.Count == 0) return;
                selected = Math.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(selected);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData { text = t }));
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText) captionText.text = options.Count > 0 ? options[Math.Min(selected, options.Count - 1)].text : "";
        }
    }
}
