using System.Collections.Generic;
using UnityEngine;

namespace MMO.Framework.Pool
{
    /// <summary>
    /// Objects handed back for reuse, kept by key.
    /// </summary>
    public class GTPool
    {
        private readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();

        /// <summary>
        /// An object handed back under that key, or null when there is none.
        /// </summary>
        public GameObject Get(string key)
        {
            Stack<GameObject> pool;
            if (pools.TryGetValue(key, out pool) && pool.Count > 0)
            {
                return pool.Pop();
            }
            return null;
        }

        public void Release(string key, GameObject go)
        {
            Stack<GameObject> pool;
            if (!pools.TryGetValue(key, out pool))
            {
                pool = new Stack<GameObject>();
                pools[key] = pool;
            }
            pool.Push(go);
        }
    }
}
