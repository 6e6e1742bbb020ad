/*
 * Static event relay: OnReceivedAction invokes all OnReceived subscribers, or does nothing when
 * none exist.
 */
using UnityEngine;

public class FriendLBEventDispatcher : MonoBehaviour
{

    public delegate void ReceivedAction();
    public static event ReceivedAction OnReceived;

    public static void OnReceivedAction()
    {
        if (OnReceived != null)
        {
            OnReceived();
        }
    }
}
