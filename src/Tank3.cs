/*
 * Drives one player tank. ResetPlayer restores its pose, physics constraints, fire rate and drag
 * sensitivity. During gameplay, FixedUpdate reads the left mouse button or touch on each physics
 * step to fire alternating bullets and to steer the tank sideways while it moves with the camera.
 * Hitting an obstacle-layer object ends the game as a crash, hides the tank and spawns a pooled
 * destruction effect at its pose.
 */
using MMO.Framework;
using MMO.Framework.Resource;
using UnityEngine;
public class Tank3 : TankBase
{
    private bool firing;
    private float lastFireTimer;
    private int bulletIndex;

    /// <summary>
    /// Set once the tank has crashed, so later collisions do not end the game again; ResetPlayer
    /// clears it.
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
        // Locks rotation and height, so steering only moves the body in X and Z.
        rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        fireRate = 0.1f;
        mobileSensitivity = 0.4f;
        windowSensitivity = 0.2f;
        isDead = false;
    }

    public override void Fire()
    {
        // bulletIndex alternates between 0 and 1, so shots leave 0.125 to the left of the shell
        // point and then 0.125 to the right, along world X.
        float bulletX = (bulletIndex == 1 ? 1.0f : -1.0f) * 0.125f;
        GameObject obj = GTResourceManager.Instance.GetObject("Prefabs/Players/TankBullet");
        obj.transform.position = shellPoint.transform.position + new Vector3(bulletX, 0.0f, 0.0f);
        obj.transform.forward = shellPoint.transform.forward;
        // Launches the pooled bullet at speed 30 along the shell point's forward direction.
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
        
        // The tank is hidden, not destroyed; the base ResetPlayer makes it active again.
        gameObject.SetActive(false);

        GameObject destruction = GTSingleton<GTResourceManager>.Instance.GetObject("Prefabs/Components/TankDestruction");
        destruction.transform.position = transform.position;
        destruction.transform.eulerAngles = transform.eulerAngles;
        destruction.GetComponent<TankDestruction>().ApplyExplosion();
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
                    // With fireRate 0.1, a held button fires at most one shot per 0.1 seconds of
                    // fixed time.
                    if (Time.fixedTime - lastFireTimer > fireRate)
                    {
                        Fire();
                        lastFireTimer = Time.fixedTime;
                    }
                }

                Vector3 direction = Vector3.zero;
                float mouseSensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;
                // On a fresh press, or when the button was up on the last step, the anchor resets
                // so the first delta is zero and the tank does not jump.
                if (Input.GetMouseButtonDown(0) || !lastTouch)
                {
                    lastTouchPos = Input.mousePosition;
                }
                lastTouch = Input.GetMouseButton(0);

                if (Input.GetMouseButton(0))
                {
                    direction = Input.mousePosition - lastTouchPos;
                    direction = new Vector3(direction.x, 0, 0);
                    // With two or more touches, the horizontal drag is capped at 42 pixels per
                    // step, which adds at most 16.8 speed on mobile.
                    if (Input.touchCount > 1)
                    {
                        direction = Vector3.ClampMagnitude(direction, 42.0f);
                    }

                    lastTouchPos = Input.mousePosition;
                    // Horizontal drag adds to the camera's velocity; for example, a 50 pixel drag
                    // on mobile adds 50 * 0.4 = 20 in X.
                    rb.velocity = GTWorld.camVelocity + direction * mouseSensitivity;
                }
                else
                {
                    rb.velocity = GTWorld.camVelocity;
                }

                // Keeps the tank between X -4.5 and 4.5 by moving it back to the edge.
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
                // After game over, the tank keeps pace with the camera and ignores input.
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
