using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Events the scripts post to each other through PostEvent and hear through RegisterListener.
/// </summary>
public enum EvenID
{
    OnStartGame,
    OnCandyShootHit,
    OnCandyShootFall,
    OnRespawnCandy,
    OnMonsterPlayDieAnim,
    OnUserGetGem,
    OnUserGetPerfect,
    OnUserGetPreviousScore,
    OnUserGetAverageScore,
    OnUserGetHighScore,
    OnGemChange,
    OnMissionPointChange,
    OnUserInvitedFriendSuccessfully,
    OnGetNotification,
    OnDragNextPage,
    OnDragPreviousPage
}

/// <summary>
/// One list of listeners per event. A callback gets the posting behaviour and the posted param. A
/// listener whose behaviour has been destroyed is dropped when the event is next posted.
/// </summary>
public static class EventDispatcherExtension
{
    private class Listener
    {
        public MonoBehaviour owner;
        public Action<object, object> callback;
    }

    private static Dictionary<EvenID, List<Listener>> listeners = new Dictionary<EvenID, List<Listener>>();

    public static void RegisterListener(this MonoBehaviour listener, EvenID id, Action<object, object> callback)
    {
        List<Listener> list;
        if (!listeners.TryGetValue(id, out list))
        {
            list = new List<Listener>();
            listeners[id] = list;
        }
        list.Add(new Listener { owner = listener, callback = callback });
    }

    public static void PostEvent(this MonoBehaviour sender, EvenID id, object param = null)
    {
        List<Listener> list;
        if (!listeners.TryGetValue(id, out list))
        {
            return;
        }
        // Destroyed behaviours compare equal to null; they are removed before anyone is called.
        list.RemoveAll(l => l.owner == null);
        // A copy, so a callback that registers or posts does not disturb this loop.
        foreach (Listener l in list.ToArray())
        {
            if (l.owner == null)
            {
                continue;
            }
            l.callback(sender, param);
        }
    }
}
