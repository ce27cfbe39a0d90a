// Replacement for TextMeshPro (TMPro), not the real library: a 3D text label that holds its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; }
    }
}
