// Stand-in for the game's analytics service: prints each screen it is told about.
using UnityEngine;

public class GoogleAnalystics
{
    public static readonly GoogleAnalystics instance = new GoogleAnalystics();

    public void LogScreen(string title) { Debug.Log("Analytics: screen " + title); }
}
