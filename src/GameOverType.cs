/// <summary>
/// How a round ended, shown by GameHost.Seen after the game state.
/// </summary>
public enum GameOverType
{
    None,
    Crash,
    Win
}
