// Stand-in for Unity's UI widgets and events (not Unity itself): they hold their values and call
// their listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>The host's hook for a tap: a disabled or hidden button ignores it.</summary>
        public bool Press()
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn = true;
        ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, m_Group); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                m_Group.toggles.Add(this);
            }
        }

        /// <summary>In a group the toggle that is on stays on; one turned on turns the others off first, each raising its change.</summary>
        void Set(bool value, ToggleGroup inGroup)
        {
            if (m_IsOn == value || (inGroup != null && !value))
                return;
            if (inGroup != null)
                foreach (Toggle other in inGroup.toggles)
                    if (other != this)
                        other.Set(false, null);
            m_IsOn = value;
            onValueChanged.Invoke(value);
        }
    }

    /// <summary>Toggles of which one is on at a time; nothing switches them all off.</summary>
    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Behaviour
    {
        [SerializeField] float m_Value;

        /// <summary>Clamped to 0..1, Unity's default range.</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Math.Clamp(value, 0f, 1f); }
        }
    }
}
