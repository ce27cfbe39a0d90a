// Small working replacement for EZCameraShake, not the real library: written from the game's calls
// only. A shake gives a smooth noise offset of its magnitude and roughness, scaled by its fade.
using System;
using UnityEngine;

namespace EZCameraShake
{
    public enum CameraShakeState
    {
        FadingIn,
        FadingOut,
        Sustained,
        Inactive
    }

    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;
        public bool DeleteOnInactive = true;

        private readonly float fadeOutDuration;
        private float fadeInDuration;
        private float fade;
        private bool sustain;
        private float tick;
        private readonly float seed = UnityEngine.Random.Range(-100f, 100f);

        /// <summary>Fades in, then straight out again.</summary>
        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            fadeOutDuration = fadeOutTime;
            fadeInDuration = fadeInTime;
            sustain = fadeInTime > 0;
            fade = sustain ? 0 : 1;
        }

        /// <summary>Runs at full strength until it is faded out.</summary>
        public CameraShakeInstance(float magnitude, float roughness)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            sustain = true;
        }

        public CameraShakeState CurrentState
        {
            get
            {
                if (!sustain)
                {
                    return fade > 0 ? CameraShakeState.FadingOut : CameraShakeState.Inactive;
                }
                return fade < 1 ? CameraShakeState.FadingIn : CameraShakeState.Sustained;
            }
        }

        public void StartFadeIn(float fadeInTime)
        {
            fadeInDuration = fadeInTime;
            sustain = true;
        }

        /// <summary>The offset for this frame; the fade moves on by the frame time.</summary>
        public Vector3 UpdateShake()
        {
            Vector3 amount = new Vector3(Noise(0), Noise(1), Noise(2)) * Magnitude * fade;
            tick += Time.deltaTime * Roughness * fade;
            if (sustain)
            {
                if (fade < 1)
                {
                    fade = fadeInDuration > 0 ? fade + Time.deltaTime / fadeInDuration : 1;
                }
                else if (fadeOutDuration > 0)
                {
                    sustain = false;
                }
            }
            else
            {
                fade -= Time.deltaTime / fadeOutDuration;
            }
            fade = Mathf.Clamp01(fade);
            return amount;
        }

        /// <summary>
        /// The offset in this stub is the mean of two sine waves per axis, offset by a random seed,
        /// unlike EZCameraShake, which draws it from Perlin noise.
        /// </summary>
        private float Noise(int axis) => (float)(Math.Sin(tick * 1.7 + seed + axis * 10) + Math.Sin(tick * 3.1 - seed + axis * 7)) / 2;
    }

    public static class CameraShakePresets
    {
        /// <summary>A short, sharp knock.</summary>
        public static CameraShakeInstance Bump
        {
            get
            {
                CameraShakeInstance c = new CameraShakeInstance(2.5f, 4, 0.1f, 0.75f);
                c.PositionInfluence = Vector3.one * 0.15f;
                c.RotationInfluence = Vector3.one;
                return c;
            }
        }
    }

    public static class CameraUtilities
    {
        public static Vector3 MultiplyVectors(this Vector3 v, Vector3 w) => Vector3.Scale(v, w);
    }
}
