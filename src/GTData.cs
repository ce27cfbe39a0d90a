/*
 * Holds shared game state: the selected game mode and saved user preferences.
 */
using MMO.Framework;

public class GTData : GTSingleton<GTData>
{
    public static UserPrefs Prefs = null;

    public static GameMode Mode;
    public override void Init()
    {
        Prefs = UserPrefs.Read();
    }
}
