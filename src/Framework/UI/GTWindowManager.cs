using System.Collections.Generic;
using MMO.Framework.Resource;
using UnityEngine;

namespace MMO.Framework.UI
{
    /// <summary>
    /// Opens windows under the UI root, which is kept across scene loads.
    /// </summary>
    public class GTWindowManager : GTSingleton<GTWindowManager>
    {
        private readonly Dictionary<EWindowID, GTWindow> windows = new Dictionary<EWindowID, GTWindow>();
        private Transform root;

        public override void Init()
        {
            windows.Clear();
        }

        public void AddRoot()
        {
            GameObject go = new GameObject("UIRoot");
            Object.DontDestroyOnLoad(go);
            root = go.transform;
        }

        /// <summary>
        /// Creates the window class named by the id, instantiates its prefab under the root and shows
        /// it; a HideOther window hides the others.
        /// </summary>
        public GTWindow OpenWindow(EWindowID windowID)
        {
            GTWindow window = (GTWindow)System.Activator.CreateInstance(System.Type.GetType(windowID.ToString()));
            GameObject go = GTResourceManager.Instance.GetObject(window.Path);
            go.transform.parent = root;
            window.Bind(go.transform);
            if (window.ShowMode == EWindowShowMode.HideOther)
            {
                foreach (GTWindow other in windows.Values)
                {
                    other.transform.gameObject.SetActive(false);
                }
            }
            windows[windowID] = window;
            return window;
        }
    }
}
