/*
 * Static relay: OnReceivedAction invokes every OnReceived subscriber, or nothing when none are
 * registered.
 */
using UnityEngine;

public class InviteFriendEventDispatcher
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
