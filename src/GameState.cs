/// <summary>
/// MainPlay is the menu and comes first, so a new Main starts in it; Playing is a round.
/// </summary>
public enum GameState
{
    MainPlay,
    Playing
}
