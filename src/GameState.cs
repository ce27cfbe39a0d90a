/// <summary>
/// Phases of a round, which GameHost.Seen reads from GTWorld.state and prints.
/// </summary>
public enum GameState
{
    MainMenu,
    Gameplay,
    GameOverCalculate,
    GameOver
}
