using UnityEngine;

public class SendGiftEventDispatcher : MonoBehaviour
{
	// 1 - Declare the delegate
	public delegate void ReceivedAction();

	// 2 - Define an event based on that delegate
	public static event ReceivedAction OnReceived;


	// 3 - Raise the event
	public static void OnReceivedAction()
	{
		// With no subscriber, raising does nothing. SendGiftManager subscribes only while it is
		// enabled.
		if (OnReceived != null)
			OnReceived();
	}
}
