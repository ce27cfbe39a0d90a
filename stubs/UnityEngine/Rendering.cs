// Unity engine stand-in (not Unity): the components that would draw, animate or sound. Nothing is
// rendered or played; they hold the values that the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color;

        /// <summary>
        /// The name is ignored here, so every call replaces color; in Unity, SetColor writes the
        /// named shader property, and only the main colour property shows in color.
        /// </summary>
        public void SetColor(string name, Color value)
        {
            color = value;
        }

        internal override Object Clone() => new Material { name = name, color = color };
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Camera : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;

        /// <summary>The clips are blank placeholders, so there is no pose to play.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
        }
    }

    public class AnimationState
    {
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inSlope;
        public float outSlope;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inSlope = outSlope = 0;
        }
    }

    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Curve = new List<Keyframe>();

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            AnimationCurve curve = new AnimationCurve();
            curve.m_Curve.Add(new Keyframe(timeStart, value));
            curve.m_Curve.Add(new Keyframe(timeEnd, value));
            return curve;
        }

        /// <summary>Hermite interpolation between the keys, clamped at both ends.</summary>
        public float Evaluate(float time)
        {
            if (m_Curve.Count == 0)
            {
                return 0;
            }
            if (time <= m_Curve[0].time)
            {
                return m_Curve[0].value;
            }
            for (int i = 1; i < m_Curve.Count; i++)
            {
                Keyframe a = m_Curve[i - 1], b = m_Curve[i];
                if (time <= b.time)
                {
                    float dt = b.time - a.time;
                    float t = (time - a.time) / dt;
                    float t2 = t * t, t3 = t2 * t;
                    return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outSlope * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inSlope * dt;
                }
            }
            return m_Curve[m_Curve.Count - 1].value;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips are blank placeholders, so nothing sounds.</summary>
        public void Play()
        {
        }

        /// <summary>
        /// The body is empty here; in Unity this creates a temporary object at the position, plays
        /// the clip on it and then removes it.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }
}
