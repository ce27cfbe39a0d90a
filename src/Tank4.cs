/*
 * Drives one player tank. ResetPlayer restores its pose, constraints, fire rate and drag
 * sensitivity. During gameplay, each physics step reads the left mouse button or touch to fire
 * alternating bullets and to steer sideways on top of the camera's velocity. Hitting an
 * obstacle-layer object marks the tank dead and ends the game as a crash; the tank stays active
 * and visible.
 */
using MMO.Framework;
using MMO.Framework.Resource;
using UnityEngine;
public class Tank4 : TankBase
{
    private bool firing;
    private float lastFireTimer;
    private int bulletIndex;

    /// <summary>
    /// Guards against a second crash; ResetPlayer clears it.
    /// </summary>
    private bool isDead = false;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        shellPoint = GTTools.GetBone(transform, "ShellPoint");
        turrent = GTTools.GetBone(transform, "Turrent");
    }

    public override void ResetPlayer()
    {
        base.ResetPlayer();
        transform.eulerAngles = Vector3.zero;
        turrent.localEulerAngles = Vector3.zero;
        firing = false;
        lastTouch = false;
        // Rotation and height are frozen, so input can only move the tank in X and Z.
        rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        fireRate = 0.1f;
        mobileSensitivity = 0.4f;
        windowSensitivity = 0.2f;
        isDead = false;
    }

    public override void Fire()
    {
        // The sign flips with bulletIndex (0 gives -0.125, 1 gives +0.125), so the two barrels
        // fire in turn.
        float bulletX = (bulletIndex == 1 ? 1.0f : -1.0f) * 0.125f;
        GameObject obj = GTResourceManager.Instance.GetObject("Prefabs/Players/TankBullet");
        obj.transform.position = shellPoint.transform.position + new Vector3(bulletX, 0.0f, 0.0f);
        obj.transform.forward = shellPoint.transform.forward;
        // Pooled bullet launched at speed 30 along the shell point's forward axis.
        GTTools.GET<TankBullet>(obj).Init(30f);
        bulletIndex++;
        bulletIndex = bulletIndex % 2;
    }
    private void OnCollisionEnter(Collision other)
    {
        if (isDead)
        {
            return;
        }
        if (GTWorld.Instance.state == GameState.GameOver)
        {
            return;
        }

        if (other.gameObject.layer == GTLayer.LayerObstacle)
        {
            Dead();
        }
    }

    void Dead()
    {
        isDead = true;
        GTWorld.Instance.EnterGameOverState(GameOverType.Crash, 1f);
    }

    void FixedUpdate()
    {
        switch (GTWorld.Instance.state)
        {
            case GameState.Gameplay:
            {
                if (Input.GetMouseButton(0))
                {
                    firing = true;
                }
                else
                {
                    firing = false;
                }

                if (firing)
                {
                    // A held button fires again only once more than 0.1 seconds of fixed time have
                    // passed since the last shot.
                    if (Time.fixedTime - lastFireTimer > fireRate)
                    {
                        Fire();
                        lastFireTimer = Time.fixedTime;
                    }
                }

                Vector3 direction = Vector3.zero;
                float mouseSensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;
                // The anchor resets on a new press or after a released step, so the drag delta
                // starts at zero.
                if (Input.GetMouseButtonDown(0) || !lastTouch)
                {
                    lastTouchPos = Input.mousePosition;
                }
                lastTouch = Input.GetMouseButton(0);

                if (Input.GetMouseButton(0))
                {
                    direction = Input.mousePosition - lastTouchPos;
                    direction = new Vector3(direction.x, 0, 0);
                    // Multi-touch drags are capped at 42 pixels per step, at most 16.8 extra speed
                    // on mobile.
                    if (Input.touchCount > 1)
                    {
                        direction = Vector3.ClampMagnitude(direction, 42.0f);
                    }

                    lastTouchPos = Input.mousePosition;
                    // Example: a 30 pixel drag on desktop adds 30 * 0.2 = 6 to the camera's X
                    // velocity.
                    rb.velocity = GTWorld.camVelocity + direction * mouseSensitivity;
                }
                else
                {
                    rb.velocity = GTWorld.camVelocity;
                }

                // Clamps the tank's X position to the range -4.5 to 4.5.
                if (rb.transform.position.x > 4.5f)
                {
                    rb.transform.position = new Vector3(4.5f, transform.position.y, transform.position.z);
                }

                if (rb.transform.position.x < -4.5f)
                {
                    rb.transform.position = new Vector3(-4.5f, transform.position.y, transform.position.z);
                }

                break;
            }
            case GameState.GameOver:
            {
                // Once the game is over, the tank just follows the camera.
                rb.velocity = GTWorld.camVelocity;
                break;
            }
            default:
            {
                break;
            }
        }
    }
}
