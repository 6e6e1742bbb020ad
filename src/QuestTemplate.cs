/// <summary>
/// One mission as read from Mission.xml: the id attribute, then the fifteen children in order.
/// </summary>
public class QuestTemplate
{
    public int _id;
    public int _scoreCount;
    public int _perfectCount;
    public int _perfectInRow;
    public int _perfectStart;
    public int _gamePlayedCount;
    public int _timePlayed;
    public int _minScore;
    public int _mingamePlayed;
    public int _maxgamePlayed;
    public int _gameCountInASession;
    public int _timePlayInASession;
    public int _playWithMorePets;
    public int _scorePerSescond;
    public int _second;
    public string _description;
}
