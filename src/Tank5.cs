/*
 * Drives one player tank. ResetPlayer restores its pose, constraints, fire rate and drag
 * sensitivity. During gameplay, each physics step turns the left mouse button or touch into
 * alternating bullet shots and sideways steering added to the camera's velocity. Hitting an
 * obstacle-layer object marks the tank dead and ends the game as a crash, without hiding the tank.
 */
using MMO.Framework;
using MMO.Framework.Resource;
using UnityEngine;
public class Tank5 : TankBase
{
    private bool firing;
    private float lastFireTimer;
    private int bulletIndex;
    
    /// <summary>
    /// Stops repeated crash handling; ResetPlayer clears it.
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
        // Frozen rotation and height leave only X and Z motion to the rigidbody.
        rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        fireRate = 0.1f;
        mobileSensitivity = 0.4f;
        windowSensitivity = 0.2f;
        isDead = false;
    }

    public override void Fire()
    {
        // bulletIndex cycles 0, 1, 0, so the bullet offset alternates between -0.125 and +0.125 in
        // world X.
        float bulletX = (bulletIndex == 1 ? 1.0f : -1.0f) * 0.125f;
        GameObject obj = GTResourceManager.Instance.GetObject("Prefabs/Players/TankBullet");
        obj.transform.position = shellPoint.transform.position + new Vector3(bulletX, 0.0f, 0.0f);
        obj.transform.forward = shellPoint.transform.forward;
        // Gives the pooled bullet speed 30 along the shell point's forward axis.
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
                    // At fireRate 0.1, holding the button gives at most one shot per 0.1 seconds
                    // of fixed time.
                    if (Time.fixedTime - lastFireTimer > fireRate)
                    {
                        Fire();
                        lastFireTimer = Time.fixedTime;
                    }
                }

                Vector3 direction = Vector3.zero;
                float mouseSensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;
                // The anchor is reset on a new press or after a step with no press, so steering
                // starts from a zero delta.
                if (Input.GetMouseButtonDown(0) || !lastTouch)
                {
                    lastTouchPos = Input.mousePosition;
                }
                lastTouch = Input.GetMouseButton(0);

                if (Input.GetMouseButton(0))
                {
                    direction = Input.mousePosition - lastTouchPos;
                    direction = new Vector3(direction.x, 0, 0);
                    // With several touches, the drag is clamped to 42 pixels, which adds at most
                    // 16.8 speed on mobile.
                    if (Input.touchCount > 1)
                    {
                        direction = Vector3.ClampMagnitude(direction, 42.0f);
                    }

                    lastTouchPos = Input.mousePosition;
                    // Only horizontal drag steers; for example, 10 pixels on mobile adds 4 to the
                    // camera's X velocity.
                    rb.velocity = GTWorld.camVelocity + direction * mouseSensitivity;
                }
                else
                {
                    rb.velocity = GTWorld.camVelocity;
                }

                // Holds the tank inside X -4.5 to 4.5.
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
                // After game over, input is ignored and the tank moves with the camera.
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
