/*
 * Follows a target every LateUpdate at a fixed offset and downward tilt, then adds the summed
 * output of any active camera-shake instances on top. The public Shake, ShakeOnce and StartShake
 * methods only append instances to a shared list. LateUpdate samples each instance and drops
 * inactive ones flagged for deletion. Position and rotation are rebuilt from scratch every frame,
 * so shake never builds up across frames.
 */
using System.Collections.Generic;
using UnityEngine;
using EZCameraShake;

public class CameraController : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// Added to the target's world position, so with the default value the camera sits 4 units
    /// above the target and 10 units along +Z from it.
    /// </summary>
    public Vector3 targetOffset = new Vector3(0f, 4.0f, 10.0f);
    /// <summary>
    /// Pitch in degrees about X, applied before any rotational shake.
    /// </summary>
    public float vertAngle = 30.0f;
    public Transform bottomLimit;
    public Transform bottomDestroyer;
    public Transform motionTrigger;

    private Camera m_Camera;

    private Vector3 posAddShake;
    private Vector3 rotAddShake;

    public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
    public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);

    /// <summary>
    /// Shared between the adding methods and LateUpdate. Entries stay here until they are inactive
    /// with DeleteOnInactive set.
    /// </summary>
    List<CameraShakeInstance> cameraShakeInstances = new List<CameraShakeInstance>();

    void Start()
    {
        m_Camera = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        if (target == null)
            return;

        // Reset each frame because the sums below are rebuilt from every live instance.
        posAddShake = Vector3.zero;
        rotAddShake = Vector3.zero;

        for (int i = 0; i < cameraShakeInstances.Count; i++)
        {
            if (i >= cameraShakeInstances.Count)
                break;

            CameraShakeInstance c = cameraShakeInstances[i];

            if (c.CurrentState == CameraShakeState.Inactive && c.DeleteOnInactive)
            {
                cameraShakeInstances.RemoveAt(i);
                // Steps back so the element that slid into slot i after RemoveAt is not skipped.
                i--;
            }
            else if (c.CurrentState != CameraShakeState.Inactive)
            {
                // UpdateShake is called once per instance each frame; position and rotation use
                // the same sample.
                Vector3 shake = c.UpdateShake();
                posAddShake += shake.MultiplyVectors(c.PositionInfluence);
                rotAddShake += shake.MultiplyVectors(c.RotationInfluence);
            }
        }

        transform.position = target.position + targetOffset + posAddShake;
        // The shake rotation is the right-hand factor, so it is applied in the tilted camera's
        // local frame.
        transform.rotation = Quaternion.Euler(vertAngle, 0, 0) * Quaternion.Euler(rotAddShake);
    }

    public CameraShakeInstance Shake(CameraShakeInstance shake)
    {
        cameraShakeInstances.Add(shake);

        return shake;
    }

    /// <summary>
    /// Passes both fade times to the instance constructor and uses the inspector defaults for how a
    /// sample maps to position and rotation.
    /// </summary>
    public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
    {
        CameraShakeInstance c = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime);
        c.PositionInfluence = DefaultPosInfluence;
        c.RotationInfluence = DefaultRotInfluence;

        cameraShakeInstances.Add(c);

        return c;
    }

    public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
    {
        CameraShakeInstance c = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime);
        c.PositionInfluence = posInfluence;
        c.RotationInfluence = rotInfluence;

        cameraShakeInstances.Add(c);

        return c;
    }

    /// <summary>
    /// Builds the instance with no fade-out time and starts its fade-in. The returned instance is
    /// the caller's handle for it afterwards.
    /// </summary>
    public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
    {
        CameraShakeInstance c = new CameraShakeInstance(magnitude, roughness);
        c.PositionInfluence = DefaultPosInfluence;
        c.RotationInfluence = DefaultRotInfluence;
        c.StartFadeIn(fadeInTime);

        cameraShakeInstances.Add(c);

        return c;
    }

    public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime, Vector3 posInfluence, Vector3 rotInfluence)
    {
        CameraShakeInstance c = new CameraShakeInstance(magnitude, roughness);
        c.PositionInfluence = posInfluence;
        c.RotationInfluence = rotInfluence;
        c.StartFadeIn(fadeInTime);

        cameraShakeInstances.Add(c);

        return c;
    }

    public List<CameraShakeInstance> ShakeInstances
    {
        // Returns a new list on each call, so callers can't add or remove entries in the internal
        // list through it. The instances themselves are shared.
        get { return new List<CameraShakeInstance>(cameraShakeInstances); }
    }

}
