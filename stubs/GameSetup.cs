// Plain stand-in for the outside setup call that the launcher makes at start. Nothing in the
// program tells what it sets up or uses what it would set up, so it does nothing.
public static class GameSetup
{
    public static void StartSetup()
    {
    }
}
