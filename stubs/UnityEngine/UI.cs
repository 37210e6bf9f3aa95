// Stands in for UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.UI (Image, Text,
// Selectable, Button, InputField, ScrollRect, Canvas).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        /// <summary>
        /// Only listeners added in code run here; Unity's UnityEvent also calls the persistent
        /// listeners set up in the Inspector.
        /// </summary>
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour { }

    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// A plain field in this stub; in Unity, interactable is a property whose setter also
        /// updates the control's visual state.
        /// </summary>
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Stand-in helper: a click, which does nothing on an inactive, disabled or non-interactable button.</summary>
        public bool Click()
        {
            if (!this || !isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Password }
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public ContentType contentType;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }
        public void SetTextWithoutNotify(string value) { m_Text = value ?? ""; }

        /// <summary>No label is drawn: the text and contentType are all there is to show.</summary>
        public void ForceLabelUpdate() { }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class Canvas : Behaviour { }
}
