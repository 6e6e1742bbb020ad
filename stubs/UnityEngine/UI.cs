// Stand-in for the engine's (Unity) UI: UnityEvent, EventSystem, EventTrigger, Graphic, Image, Text, Selectable, Button, Slider, InputField; SceneManagement and Networking names.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	// Only the selection is kept; EngineHost.Click selects, EngineHost.Tap clears.
	public class EventSystem
	{
		public static EventSystem current { get; internal set; } = new EventSystem();
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject g) => currentSelectedGameObject = g;
	}

	/// <summary>
	/// The event system argument is dropped and no pointer data is kept, unlike Unity's class,
	/// which carries position and button.
	/// </summary>
	public class PointerEventData { public PointerEventData(EventSystem eventSystem) { } }

	public class EventTrigger : MonoBehaviour
	{
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}
	public class Image : Graphic
	{
		public Sprite sprite;
	}
	public class Text : Graphic
	{
		string _text = "";
		public string text { get => _text; set => _text = value ?? ""; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		// The target graphic: the Image on the same object.
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		float _value;
		public float value
		{
			get => _value;
			// Clamped to 0..1 here; Unity clamps to minValue..maxValue, which only default to 0
			// and 1.
			set { float v = Mathf.Clamp01(value); if (v == _value) return; _value = v; onValueChanged.Invoke(v); }
		}
	}

	public class InputField : Selectable
	{
		string _text = "";
		public string text { get => _text; set => _text = value ?? ""; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.Networking
{
	public static class NetworkTransport { }
}
