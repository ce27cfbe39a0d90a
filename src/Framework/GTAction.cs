namespace MMO.Framework
{
    /// <summary>
    /// Fixed-step action service ticked by the launcher. Nothing in the game queues actions on it.
    /// </summary>
    public static class GTAction
    {
        public static void Update()
        {
        }
    }
}
