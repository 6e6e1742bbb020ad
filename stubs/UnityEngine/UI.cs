// Stand-in for the engine's (Unity) UI: UnityEvent, EventSystem, EventTrigger, Graphic, Image, Text, Selectable, Button, Slider, InputField; SceneManagement and Networking names.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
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
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isOn;
	}

	// Only the selection is kept; EngineHost.Click selects, EngineHost.Tap clears.
	public class EventSystem : UIBehaviour
	{
		static EventSystem _current;
		public static EventSystem current { get => _current ?? (_current = new EventSystem()); set => _current = value; }
		internal override void OnEnabled() { _current = this; base.OnEnabled(); }
		GameObject selected;
		public GameObject currentSelectedGameObject => selected;
		public void SetSelectedGameObject(GameObject g) => selected = g;
	}

	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class EventTrigger : MonoBehaviour
	{
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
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

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		[SerializeField] Image _image;
		// The target graphic: the Image set for it, else the Image on the same object.
		public Image image { get => _image != null ? _image : GetComponent<Image>(); set => _image = value; }
		public virtual bool IsInteractable() => interactable;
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
