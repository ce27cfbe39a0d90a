using System;

namespace MMO.Framework.Timer
{
    /// <summary>
    /// A callback due every Delay seconds, Count times.
    /// </summary>
    public class GTTimer
    {
        public float Delay;
        public Action Callback;
        public int Count;
        public float Elapsed;
    }
}
