/*
 * Base for player tanks. It holds the rigidbody, shell point and turret, plus the touch state,
 * fire rate and drag sensitivity that subclasses set in ResetPlayer and read on each physics step.
 */
using MMO.Framework;
using UnityEngine;

public class TankBase : MonoBehaviour
{
    public Rigidbody rb;
    public Transform shellPoint;
    public Transform turrent;
    public bool lastTouch;
    
    private bool firing;
    private float lastFireTimer;

    public Vector3 lastTouchPos = Vector3.zero;
    public float fireRate = 0.2f;
    public float mobileSensitivity = 20f;
    public float windowSensitivity = 10f;
    
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        shellPoint = GTTools.GetBone(transform, "ShellPoint");
        turrent = GTTools.GetBone(transform, "Turrent");
    }

    /// <summary>
    /// Makes the tank active again after a crash may have hidden it; overrides call this first.
    /// </summary>
    public virtual void ResetPlayer()
    {
        this.gameObject.SetActive(true);
    }

    public virtual void Fire()
    {
        
    }
}
