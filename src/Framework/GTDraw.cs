using UnityEngine;

namespace MMO.Framework
{
    /// <summary>
    /// Editor gizmos; a player draws none.
    /// </summary>
    public static class GTDraw
    {
        public static void DrawLabelIcon(GameObject go, LabelIcon icon)
        {
        }
    }
}
