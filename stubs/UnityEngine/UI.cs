// Unity engine stand-in (not Unity): the UI text and image that the game colours and fills, the
// pointer click that reaches them, and the scene loading that the launcher starts.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Raised once the scene's old objects are gone; the host builds the scene's objects.</summary>
        public static event Action<Scene> sceneLoaded;

        /// <summary>The load happens at the end of this frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            EngineHost.sceneLoads.Add((sceneName, op));
            return op;
        }

        internal static void RaiseLoaded(string sceneName)
        {
            sceneLoaded?.Invoke(new Scene { name = sceneName });
        }
    }
}
