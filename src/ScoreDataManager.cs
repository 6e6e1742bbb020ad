using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Keeps per-day play statistics (games played, best score, total score) in an XML file under
/// Application.persistentDataPath. A day is keyed by the string the callers pass: midnight of that
/// day as DateTime.ToString() in the current culture.
/// </summary>
public class ScoreDataManager : MonoBehaviour
{
    public static ScoreDataManager Instance;

    public static int GamesPlayedToDays;
    public static int BestScoreToDays;
    public static int TotalScoreToDays;

    public static int GamesPlayed7Days;
    public static int BestScore7Days;
    public static int TotalScore7Days;

    private const string FILE_NAME = "ScoreData.xml";

    void Awake()
    {
        Instance = this;
    }

    // Read on every call, so a changed persistentDataPath is followed.
    private string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
    }

    private XElement LoadXml()
    {
        if (!File.Exists(FilePath))
        {
            return new XElement("Days");
        }
        return XElement.Load(FilePath);
    }

    private void SaveXml(XElement root)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        root.Save(FilePath);
    }

    private XElement FindDay(XElement root, string day)
    {
        return root.Elements("Day").FirstOrDefault(e => (string)e.Attribute("date") == day);
    }

    private static XElement NewDay(string day, int games, int best, int total)
    {
        return new XElement("Day",
                            new XAttribute("date", day),
                            new XAttribute("games", games),
                            new XAttribute("best", best),
                            new XAttribute("total", total));
    }

    public bool HasCurrentDay(string day)
    {
        return FindDay(LoadXml(), day) != null;
    }

    /// <summary>
    /// The oldest stored day earlier than the seven days ending with `day` (day - 6 to day), or
    /// default(DateTime) when every stored day is still inside them.
    /// </summary>
    public DateTime GetOldDay(string day)
    {
        DateTime firstOfWeek = DateTime.Parse(day).AddDays(-6);
        DateTime oldDay = new DateTime();

        foreach (XElement e in LoadXml().Elements("Day"))
        {
            DateTime stored = DateTime.Parse((string)e.Attribute("date"));
            if (stored < firstOfWeek && (oldDay == new DateTime() || stored < oldDay))
            {
                oldDay = stored;
            }
        }
        return oldDay;
    }

    public void WriteToXml(string day, int gamesPlayed, int bestScore, int totalScore)
    {
        StoreDay(null, day, gamesPlayed, bestScore, totalScore);
    }

    public void UpdateCurrenDayXml(string day, int gamesPlayed, int bestScore, int totalScore)
    {
        StoreDay(day, day, gamesPlayed, bestScore, totalScore);
    }

    public void RemoveCurrentDayXml(string oldDay, string day, int gamesPlayed, int bestScore, int totalScore)
    {
        StoreDay(oldDay, day, gamesPlayed, bestScore, totalScore);
    }

    // Drops the stored day `dropDay` (if any), then adds `day`.
    private void StoreDay(string dropDay, string day, int gamesPlayed, int bestScore, int totalScore)
    {
        XElement root = LoadXml();
        XElement old = FindDay(root, dropDay);
        if (old != null)
        {
            old.Remove();
        }
        root.Add(NewDay(day, gamesPlayed, bestScore, totalScore));
        SaveXml(root);
    }

    public void LoadTodayDataFromXml(string day)
    {
        XElement current = FindDay(LoadXml(), day);

        GamesPlayedToDays = current != null ? (int)current.Attribute("games") : 0;
        BestScoreToDays = current != null ? (int)current.Attribute("best") : 0;
        TotalScoreToDays = current != null ? (int)current.Attribute("total") : 0;
    }

    /// <summary>
    /// Sums games and total score and takes the best score over the stored days from six days ago
    /// up to today.
    /// </summary>
    public void Load7DaysDataFromXml()
    {
        DateTime today = DateTime.Now.Date;
        DateTime firstOfWeek = today.AddDays(-6);

        GamesPlayed7Days = 0;
        BestScore7Days = 0;
        TotalScore7Days = 0;

        foreach (XElement e in LoadXml().Elements("Day"))
        {
            DateTime stored = DateTime.Parse((string)e.Attribute("date"));
            if (stored >= firstOfWeek && stored <= today)
            {
                GamesPlayed7Days += (int)e.Attribute("games");
                BestScore7Days = Mathf.Max(BestScore7Days, (int)e.Attribute("best"));
                TotalScore7Days += (int)e.Attribute("total");
            }
        }
    }
}
