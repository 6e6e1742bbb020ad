using UnityEngine;
using UnityEngine.EventSystems;
public class EventTriggerButtonClick : EventTrigger
{
	Vector3 originalScale;
	bool pressed;

	public override void OnPointerUp (PointerEventData data)
	{
		pressed = false;
		transform.localScale = originalScale;
 	}
	
	/// <summary>
	/// The size is captured on a press that finds the button up, so that release restores it from
	/// before the 90% shrink, even when a second touch presses it meanwhile.
	/// </summary>
	public override void OnPointerDown (PointerEventData data)
	{
		if (!pressed)
			originalScale = transform.localScale;
		pressed = true;
		transform.localScale = originalScale * 0.9f;
		
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
	}
}
