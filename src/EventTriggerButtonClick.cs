using UnityEngine;
using UnityEngine.EventSystems;
public class EventTriggerButtonClick : EventTrigger
{
	Vector3 originalScale;

	public override void OnPointerUp (PointerEventData data)
	{
		transform.localScale = originalScale;
 	}
	
	/// <summary>
	/// The size is captured on every press so that release restores it from before the 90% shrink.
	/// </summary>
	public override void OnPointerDown (PointerEventData data)
	{
		originalScale = transform.localScale;
		transform.localScale = originalScale * 0.9f;
		
		SoundBase.Instance._soundBase.PlayOneShot (SoundBase.Instance._button);
	}
}
