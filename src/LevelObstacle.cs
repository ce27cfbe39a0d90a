/*
 * Wraps one obstacle's child rigidbody. Init zeroes its motion and locks X and Z rotation.
 * ApplyMotionTrigger starts a DOTween move by a relative offset and sets an angular spin, and
 * collisions end that motion. Hitting another obstacle only kills the tween; hitting the player, a
 * pawn or a tank bullet also adds drag, clears the moving flag and disables this component.
 */
using DG.Tweening;
using UnityEngine;

public class LevelObstacle : MonoBehaviour
{
    public bool isMovingObject;
    private Rigidbody rigidBody;
    private float startingTime;
    private Vector3 startPos;
    private bool hasContinuousMotion;
    private Tweener motionTweener;

    /// <summary>
    /// Lazily caches the first Rigidbody found on this object or its children.
    /// </summary>
    public Rigidbody rb
    {
        get
        {
            if (rigidBody == null)
            {
                rigidBody = GetComponentInChildren<Rigidbody>();
            }

            return rigidBody;
        }
    }

    public void Init()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Obstacles that are not moving ignore collisions here.
        if (isMovingObject == false)
        {
            return;
        }
        switch (collision.gameObject.layer)
        {
            case GTLayer.LayerObstacle:
                if (motionTweener != null)
                {
                    motionTweener.Kill();
                }
                break;
            case GTLayer.LayerPlayer:
            case GTLayer.LayerPawn:
            case GTLayer.LayerTankBullet:
                hasContinuousMotion = false;
                isMovingObject = false;
                rb.drag = 0.8f;
                rb.angularDrag = 0.8f;
                this.enabled = false;
                if (motionTweener != null)
                {
                    motionTweener.Kill();
                }
                break;
        }
    }

    public void ApplyMotionTrigger(float duration, Vector3 endValue, Ease easeType, int loops, LoopType loopType, Vector3 angularVelocity, AnimationCurve easeCurve)
    {
        isMovingObject = true;
        startingTime = Time.fixedTime;
        startPos = transform.position;
        hasContinuousMotion = true;
        rb.angularVelocity = angularVelocity;
        
        switch(easeType)
        {
            // Flash starts no tween, so only the angular velocity applies.
            case Ease.Flash:
                break;
            case Ease.InFlash:
                // The second SetEase replaces the first, so InFlash actually follows the supplied
                // curve.
                motionTweener = rb.DOMove(endValue + rb.transform.position, duration).SetEase(easeType).SetEase(easeCurve).SetLoops(loops, loopType);
                break;
            default:
                // endValue is relative: an end value of (0, 0, 3) moves the body 3 units along z
                // from where it stands now.
                motionTweener = rb.DOMove(endValue + rb.transform.position, duration).SetEase(easeType).SetLoops(loops, loopType);
                break;
        }
    }
}
