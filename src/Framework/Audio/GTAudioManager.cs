using UnityEngine;

namespace MMO.Framework.Audio
{
    /// <summary>
    /// Audio service rooted under the launcher. Nothing in the game plays sounds through it.
    /// </summary>
    public class GTAudioManager : GTSingleton<GTAudioManager>
    {
        public Transform Root { get; private set; }

        public void SetRoot(Transform root)
        {
            Root = root;
        }
    }
}
