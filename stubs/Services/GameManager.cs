// Stand-in for the ad and share services behind the game's GameManager: prints what it is asked to show or share.
using System.Collections;
using UnityEngine;

public static class GameManager
{
    public static void ShowAds(bool isBanner, bool show, bool isVideo)
    {
        if (isBanner) Debug.Log(show ? "Ads: banner shown" : "Ads: banner hidden");
        else if (show) Debug.Log(isVideo ? "Ads: video ad" : "Ads: full-screen ad");
    }

    public static IEnumerator SharePicture(string title, string description, string link)
    {
        Debug.Log("Share: " + title + " | " + description + " | " + link);
        yield break;
    }
}
