/*
 * Two tank players built on TankBase. Tank1 keeps its body on the camera velocity with x frozen
 * and turns a turret instead: horizontal drag builds a target direction that the yaw eases toward,
 * clamped to ±turrentYawLimit. Tank2 strafes, moving its rigidbody sideways by drag within x ±4.5
 * and firing from alternating sides. Both fire at most once per fireRate while the button is held
 * and only follow the camera velocity at game over. Each ResetPlayer restores pose, input state,
 * constraints and tuning.
 */
using UnityEngine;
using MMO.Framework;
using MMO.Framework.Resource;

public class Tank1 : TankBase
{
    private bool firing;
    private float lastFireTimer;
    private float direction;
    private float yaw = 0;
    public float turrentYawLimit = 60;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();        
        shellPoint = GTTools.GetBone(this.transform, "ShellPoint");
        turrent = GTTools.GetBone(this.transform, "Turrent");
    }

    public override void ResetPlayer()
    {
        base.ResetPlayer();
        transform.eulerAngles = Vector3.zero;
        turrent.localEulerAngles = Vector3.zero;
        direction = 0;
        yaw = 0;
        firing = false;
        lastTouch = false;
        // X position is frozen as well, so drag turns the turret rather than moving the body.
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        fireRate = 0.2f;
        mobileSensitivity = 20f;
        windowSensitivity = 10f;
    }

    public override void Fire()
    {
        GameObject shell = GTResourceManager.Instance.GetObject("Prefabs/Players/TankBullet");
        shell.transform.position = shellPoint.transform.position;
        shell.transform.forward = shellPoint.transform.forward;
        shell.GET<TankBullet>().Init(30f);
    }

    void FixedUpdate()
    {
        switch (GTWorld.Instance.state)
        {
            case GameState.Gameplay:
                if (Input.GetMouseButton(0))
                {
                    firing = true;
                }
                else
                {
                    firing = false;
                }

                if (firing && ((Time.fixedTime - lastFireTimer) > fireRate))
                {
                    Fire();
                    lastFireTimer = Time.fixedTime;
                }

                // Velocity is set to the camera's on every gameplay step, before input is read.
                rb.velocity = GTWorld.camVelocity;
                Vector3 offset = Vector3.zero;
                float sensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;
                
                bool ignoreMouse = false;
                // No offset is read on the press step, and lastTouch is left unchanged there.
                if (Input.GetMouseButtonDown(0))
                {
					ignoreMouse = true;
                }

                if (ignoreMouse == false)
                {
                    if (Input.GetMouseButton(0))
                    {
                        // The first held step after a release only records the anchor, so
                        // direction changes begin on the next step.
                        if (lastTouch)
                        {
                            offset = Input.mousePosition - lastTouchPos;
                            offset = new Vector3(offset.x, 0, offset.y);

                            // Example: a 30-pixel drag right on desktop (10) with a 0.02 s step
                            // adds 30 × 0.02 × 10 = 6 degrees to direction.
                            direction += offset.x * Time.fixedDeltaTime * sensitivity;

                            lastTouchPos = Input.mousePosition;
                        }
                        else
                        {
                            lastTouch = true;
                            lastTouchPos = Input.mousePosition;
                        }
                    }
                    else
                    {
                        lastTouch = false;
                    }    
                }
                
                // Each step, yaw covers a fraction 10·Δt of the remaining gap, which is 20% at
                // 0.02 s, and is then clamped. direction itself is not clamped.
                yaw = Mathf.Lerp(yaw, direction, Time.fixedDeltaTime * 10);
                yaw = Mathf.Clamp(yaw, -turrentYawLimit, turrentYawLimit);
                if (turrent)
                {
                    // Set in world space, so the turret's yaw does not add the body's rotation.
                    turrent.transform.eulerAngles = new Vector3(0, yaw, 0);
                }
                break;
            case GameState.GameOver:
                rb.velocity = GTWorld.camVelocity;
                break;
        }
    }
}

public class Tank2 : TankBase
{
    private bool firing;
    private float lastFireTimer;
    private int bulletIndex = 0;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        shellPoint = GTTools.GetBone(this.transform, "ShellPoint");
        turrent = GTTools.GetBone(this.transform, "Turrent");
    }

    public override void ResetPlayer()
    {
        base.ResetPlayer();
        transform.eulerAngles = Vector3.zero;
        turrent.localEulerAngles = Vector3.zero;
        firing = false;
        lastTouch = false;
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        fireRate = 0.1f;
        mobileSensitivity = 0.8f;
        windowSensitivity = 0.4f;
    }

    public override void Fire()
    {
        // Shots alternate between x offsets of -0.25 and +0.25 from the fire point.
        float dir = (bulletIndex == 1 ? 1 : -1) * 0.25f;
        GameObject shell = GTResourceManager.Instance.GetObject("Prefabs/Players/TankBullet");
        shell.transform.position = shellPoint.transform.position + new Vector3(dir, 0, 0);
        shell.transform.forward = shellPoint.transform.forward;
        shell.GET<TankBullet>().Init(30f);

        bulletIndex++;
        bulletIndex = bulletIndex % 2;
    }

    void FixedUpdate()
    {
        switch (GTWorld.Instance.state)
        {
            case GameState.Gameplay:
                if (Input.GetMouseButton(0))
                {
                    firing = true;
                }
                else
                {
                    firing = false;
                }

                if (firing && ((Time.fixedTime - lastFireTimer) > fireRate))
                {
                    Fire();
                    lastFireTimer = Time.fixedTime;
                }

                Vector3 offset = Vector3.zero;
                float sensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;

                if (Input.GetMouseButtonDown(0) || !lastTouch)
                {
                    lastTouchPos = Input.mousePosition;
                }
                lastTouch = Input.GetMouseButton(0);

                if (Input.GetMouseButton(0))
                {
                    offset = Input.mousePosition - lastTouchPos;
                    offset = new Vector3(offset.x, 0, 0);
                    // With more than one touch, the offset for each step is capped at 42 pixels.
                    if (Input.touchCount > 1)
                    {
                        offset = Vector3.ClampMagnitude(offset, 42);
                    }
                    lastTouchPos = Input.mousePosition;

                    // Example: a 10-pixel drag on desktop (0.4) adds 4 units/s to x velocity.
                    rb.velocity = GTWorld.camVelocity + offset * sensitivity;
                }
                else
                {
                    rb.velocity = GTWorld.camVelocity;
                }

                // The clamp runs after velocity is set and pulls the body back within x ±4.5 on
                // each step.
                if (rb.transform.position.x > 4.5f)
                {
                    rb.transform.position = new Vector3(4.5f, transform.position.y, transform.position.z);
                }

                if (rb.transform.position.x < -4.5f)
                {
                    rb.transform.position = new Vector3(-4.5f, transform.position.y, transform.position.z);
                }

                break;
            case GameState.GameOver:
                rb.velocity = GTWorld.camVelocity;
                break;
        }
    }
}
