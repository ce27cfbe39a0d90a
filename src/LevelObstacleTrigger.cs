using MMO.Framework;
using UnityEngine;

/// <summary>
/// Zone that starts its parent array's motion when something on the motion trigger layer enters.
/// </summary>
public class LevelObstacleTrigger : MonoBehaviour
{
    private BoxCollider boxCollider;
    private LevelObstacleArray owner;

    void Awake()
    {
        boxCollider = gameObject.GET<BoxCollider>();
        boxCollider.isTrigger = true;
        gameObject.layer = GTLayer.LayerObstacleTrigger;
    }

    /// <summary>
    /// Repeats the Awake setup because Generate calls this right after AddComponent.
    /// </summary>
    public void SetSize(Vector3 size)
    {
        boxCollider = gameObject.GET<BoxCollider>();
        boxCollider.isTrigger = true;
        boxCollider.size = size;
        gameObject.layer = GTLayer.LayerObstacleTrigger;
    }

    void OnTriggerEnter(Collider collider)
    {
        int layer = collider.gameObject.layer;
        if (layer == GTLayer.LayerMotionTrigger)
        {
            // The owner is looked up on every entry, so each motion trigger entry restarts motion on
            // all obstacles.
            owner = GetComponentInParent<LevelObstacleArray>();
            owner.ApplyMotionTrigger();
        }
    }
}
