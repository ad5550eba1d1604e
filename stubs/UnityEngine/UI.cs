// Stand-in for Unity's UI library: the components hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action a) => listeners.Add(a);
		public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();
		public void AddListener(Action<T> a) => listeners.Add(a);
		public void Invoke(T arg) { foreach (var l in listeners.ToArray()) l(arg); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = Color.white,
			highlightedColor = new Color(0.96f, 0.96f, 0.96f),
			pressedColor = new Color(0.78f, 0.78f, 0.78f),
			disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
		};
	}

	public class Button : Behaviour
	{
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class InputField : Behaviour
	{
		/// <summary>The Text that shows what was typed.</summary>
		public Text textComponent;
		string m_Text = "";
		public string text
		{
			get => m_Text;
			set { m_Text = value ?? ""; if (textComponent != null) textComponent.text = m_Text; }
		}
	}

	public class Slider : Behaviour
	{
		public float minValue = 0f, maxValue = 1f;
		float m_Value;
		/// <summary>
		/// Unlike Unity's Slider, setting value here raises no onValueChanged event, and a later
		/// change to minValue or maxValue does not clamp the stored value again.
		/// </summary>
		public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, minValue, maxValue); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();

		/// <summary>What the event system does when a pointer goes down or up on this object.</summary>
		public void Execute(EventTriggerType id)
		{
			// Unity's EventTrigger gets the event system's pointer data; here every matching
			// callback gets a new PointerEventData whose position is zero.
			foreach (var e in triggers.ToArray())
				if (e.eventID == id) e.callback.Invoke(new PointerEventData());
		}
	}
}
