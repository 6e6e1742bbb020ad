/*
 * Holds game-progress counters as static fields shared across the program, mirroring the lifetime
 * totals into PlayerPrefs under string keys so they survive restarts. Each Add method reads the
 * stored value into its field, then saves that value plus one or plus the given amount. ResetAll
 * and InitData zero the fields and stored totals, while RestartEachPlayTime clears only the
 * counters of a single play.
 */
using UnityEngine;

public class Quest
{
    public static int _totalScore;
    public static int _perfectCount;
    public static int _totalperfectCount;
    public static int _perfectInRow;
    public static int _perfectStart;
    public static int _gamePlayedCount;
    public static int _timePlayed;
    public static int _minScore;
    public static int _totalMinScore;
    public static int _gameCountInASession;
    public static int _timePlayInASession;
    public static int _playWithMorePets;
    public static int _scoreCount = 0;
    public static int _scorePerSescond;
    public static int _second;

    /// <summary>
    /// Zeroes every field, writes zero to all six stored totals, and removes the stored monster
    /// list.
    /// </summary>
    public static void ResetAll()
    {
        _scoreCount = 0;
        _totalScore = 0;
        PlayerPrefs.SetInt("totalScore", _totalScore);
        _perfectCount = 0;
        _totalperfectCount = 0;
        PlayerPrefs.SetInt("totalPerfectCount", _totalperfectCount);
        _perfectInRow = 0;
        _perfectStart = 0;
        PlayerPrefs.SetInt("perfectInStart", _perfectStart);
        _gamePlayedCount = 0;
        PlayerPrefs.SetInt("gamePlayedCount", _gamePlayedCount);
        _timePlayed = 0;
        _minScore = 0;
        _totalMinScore = 0;
        PlayerPrefs.SetInt("totalMinScore", _totalMinScore);
        _gameCountInASession = 0;
        _timePlayInASession = 0;
        _playWithMorePets = 0;
        PlayerPrefs.SetInt("playWithMorePet", _playWithMorePets);
        _scorePerSescond = 0;
        _second = 0;
        // Deleting the key rather than writing a value makes later reads fall back to their
        // default.
        PlayerPrefs.DeleteKey("LIST_MONSTER");
    }
    /// <summary>
    /// Leaves lifetime totals, session counters and stored values alone, so those carry over
    /// between plays.
    /// </summary>
    public static void RestartEachPlayTime()
    {
        _scoreCount = 0;
        _perfectCount = 0;
        _perfectInRow = 0;
        _timePlayed = 0;
        _minScore = 0;
        _scorePerSescond = 0;
        _second = 0;
    }
    /// <summary>
    /// Works like ResetAll except that it keeps the _perfectStart and _totalMinScore fields and
    /// LIST_MONSTER, even though it writes zero to the stored perfectInStart and totalMinScore.
    /// </summary>
    public static void InitData()
    {
        _scoreCount = 0;
        _totalScore = 0;
        PlayerPrefs.SetInt("totalScore", 0);
        _perfectCount = 0;
        _totalperfectCount = 0;
        PlayerPrefs.SetInt("totalPerfectCount", 0);
        _perfectInRow = 0;
        PlayerPrefs.SetInt("perfectInStart", 0);
        _gamePlayedCount = 0;
        PlayerPrefs.SetInt("gamePlayedCount", 0);
        _timePlayed = 0;
        _minScore = 0;
        PlayerPrefs.SetInt("totalMinScore", 0);
        _gameCountInASession = 0;
        _timePlayInASession = 0;
        _playWithMorePets = 0;
        PlayerPrefs.SetInt("playWithMorePet", 0);
        _scorePerSescond = 0;
        _second = 0;
    }
    public static void AddTotalScore(int score)
    {
        // The field keeps the value before the addition: if 500 is stored and score is 30, the key
        // becomes 530 while _totalScore stays 500.
        _totalScore = PlayerPrefs.GetInt("totalScore");
        PlayerPrefs.SetInt("totalScore", _totalScore + score);
    }
    public static void AddTotalPerfect()
    {
        _totalperfectCount = PlayerPrefs.GetInt("totalPerfectCount");
        PlayerPrefs.SetInt("totalPerfectCount", _totalperfectCount + 1);
    }
    public static void AddPerfectInStart()
    {
        _perfectStart = PlayerPrefs.GetInt("perfectInStart");
        PlayerPrefs.SetInt("perfectInStart", _perfectStart + 1);
    }
    public static void AddGameplayCount()
    {
        _gamePlayedCount = PlayerPrefs.GetInt("gamePlayedCount");
        PlayerPrefs.SetInt("gamePlayedCount", _gamePlayedCount + 1);
    }
    public static void AddPlayWithMorePet()
    {
        _playWithMorePets = PlayerPrefs.GetInt("playWithMorePet");
        // Incrementing the field before saving keeps it equal to the stored count, unlike the
        // other Add methods.
        _playWithMorePets++;
        PlayerPrefs.SetInt("playWithMorePet", _playWithMorePets);
    }
    public static void AddTotalMinScore(int score)
    {
        _totalMinScore = PlayerPrefs.GetInt("totalMinScore");
        PlayerPrefs.SetInt("totalMinScore", _totalMinScore + score);
    }
}
