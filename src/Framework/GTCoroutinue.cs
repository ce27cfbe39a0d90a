using UnityEngine;

namespace MMO.Framework
{
    /// <summary>
    /// Coroutine service rooted under the launcher. Nothing in the game starts coroutines on it.
    /// </summary>
    public class GTCoroutinue : GTSingleton<GTCoroutinue>
    {
        public Transform Root { get; private set; }

        public void SetRoot(Transform root)
        {
            Root = root;
        }
    }
}
