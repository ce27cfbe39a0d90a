namespace MMO.Framework
{
    /// <summary>
    /// Application state set by the launcher at start.
    /// </summary>
    public static class GTApp
    {
        public static bool IsLaunched;
        public static int OriginScreenWidth;
        public static int OriginScreenHeight;
    }
}
