using UnityEngine;

namespace MMO.Framework
{
    public static class GTTools
    {
        /// <summary>
        /// The component of that type on the object, added when it has none.
        /// </summary>
        public static T GET<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// Sets the layer of the object and of all its descendants.
        /// </summary>
        public static void SetLayer(GameObject go, int layer)
        {
            go.layer = layer;
            for (int i = 0; i < go.transform.childCount; i++)
            {
                SetLayer(go.transform.GetChild(i).gameObject, layer);
            }
        }

        public static void DestroyChildren(this Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Object.Destroy(t.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// The first descendant with that name, searched depth first; null when there is none.
        /// </summary>
        public static Transform GetBone(Transform t, string name)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                Transform bone = GetBone(child, name);
                if (bone != null)
                {
                    return bone;
                }
            }
            return null;
        }
    }
}
