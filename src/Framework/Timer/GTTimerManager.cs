using System;
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Framework.Timer
{
    /// <summary>
    /// Timers advanced by the frame time each time the launcher calls Execute.
    /// </summary>
    public class GTTimerManager : GTSingleton<GTTimerManager>
    {
        private readonly List<GTTimer> timers = new List<GTTimer>();

        /// <summary>
        /// Calls back every delay seconds, count times; a count of 1 calls back once.
        /// </summary>
        public void AddTimer(float delay, Action callback, int count)
        {
            timers.Add(new GTTimer { Delay = delay, Callback = callback, Count = count });
        }

        /// <summary>
        /// Drops every timer of that callback.
        /// </summary>
        public void DelTimer(Action callback)
        {
            timers.RemoveAll(t => t.Callback == callback);
        }

        public void Execute()
        {
            foreach (GTTimer timer in timers.ToArray())
            {
                timer.Elapsed += Time.deltaTime;
                if (timer.Elapsed >= timer.Delay && timers.Contains(timer))
                {
                    timer.Elapsed -= timer.Delay;
                    timer.Count--;
                    if (timer.Count <= 0)
                    {
                        timers.Remove(timer);
                    }
                    timer.Callback();
                }
            }
        }
    }
}
