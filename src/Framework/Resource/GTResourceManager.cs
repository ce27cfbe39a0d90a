using MMO.Framework.Pool;
using UnityEngine;

namespace MMO.Framework.Resource
{
    /// <summary>
    /// Loads prefabs by their Resources path and reuses the instances handed back.
    /// </summary>
    public class GTResourceManager : GTSingleton<GTResourceManager>
    {
        public ResourceType Type;

        private readonly GTPool pool = new GTPool();

        /// <summary>
        /// An active instance: one handed back under that path, else a new one of the prefab.
        /// </summary>
        public GameObject GetObject(string path)
        {
            GameObject go = pool.Get(path);
            if (go == null)
            {
                go = Object.Instantiate(Resources.Load<GameObject>(path));
            }
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Hands the object back for reuse; deactivate hides it until then.
        /// </summary>
        public void ReleaseGo(string path, GameObject go, bool deactivate = false)
        {
            if (deactivate)
            {
                go.SetActive(false);
            }
            pool.Release(path, go);
        }

        public void Execute()
        {
        }
    }
}
