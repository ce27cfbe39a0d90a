using System.Collections.Generic;

namespace MMO.Framework.Log
{
    /// <summary>
    /// Log tags opened by the launcher.
    /// </summary>
    public static class GTLog
    {
        private static readonly HashSet<string> openTags = new HashSet<string>();

        public static void Open(string tag)
        {
            openTags.Add(tag);
        }
    }
}
