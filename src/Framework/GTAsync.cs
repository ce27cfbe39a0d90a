using UnityEngine;

namespace MMO.Framework
{
    /// <summary>
    /// Asynchronous service rooted under the launcher. Nothing in the game queues work on it.
    /// </summary>
    public class GTAsync : GTSingleton<GTAsync>
    {
        public Transform Root { get; private set; }

        public void SetRoot(Transform root)
        {
            Root = root;
        }

        public void Execute()
        {
        }
    }
}
