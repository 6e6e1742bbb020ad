using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Client of the game's leaderboard server. url is the server's base address (setting
/// LEADERBOARD_URL); tests may point it elsewhere.
/// </summary>
public static class HTTPControllerScript
{
    public static string url = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LEADERBOARD_URL")) ? "http://127.0.0.1:8085/" : Environment.GetEnvironmentVariable("LEADERBOARD_URL");

    public static string data;

    public delegate void ReceivedAction();
    public static event ReceivedAction OnReceived;

    // send the player's best score under his id and name
    public static IEnumerator SubmitScore(int score)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("name", PlayerPrefs.GetString("username"));
        form.AddField("score", score);
        WWW www = new WWW(url.TrimEnd('/') + "/submit", form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            Debug.Log("SubmitScore error: " + www.error);
    }

    // ask for the top rows (and the player's own row); the reply goes to data
    public static IEnumerator getTopScore(bool withMe)
    {
        WWW www = new WWW(url.TrimEnd('/') + "/top" + (withMe ? "?me=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier) : ""));
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.Log("getTopScore error: " + www.error);
            yield break;
        }
        data = www.text;
        if (OnReceived != null)
            OnReceived();
    }
}
