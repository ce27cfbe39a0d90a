/*
 * ShipBase holds the shared player fields and, in Awake, finds the fire point and two propeller
 * transforms; of the ship classes here, only Ship1 adds behaviour. During gameplay Ship1 fires at
 * most once per fireRate while the button is held and moves its transform by camera velocity plus
 * horizontal drag. It banks by a roll eased from the drag direction and clamps x to ±4.5. At game
 * over it drifts with the camera and levels out. Hitting an obstacle ends the round with a crash,
 * hides the ship and spawns a destruction effect.
 */
using MMO.Framework;
using MMO.Framework.Resource;
using UnityEngine;

public class Ship1 : ShipBase
{
    private bool firing;
    private float lastFireTimer;
    private int bulletIndex = 0;
    private bool isDead;
    private float roll;
    private float lastDragTimer;

    public override void ResetPlayer()
    {
        base.ResetPlayer();
        transform.eulerAngles = Vector3.zero;
        firing = false;
        lastTouch = false;
        // The body's Y position and all rotation are frozen, since FixedUpdate moves and rolls the
        // transform directly.
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        fireRate = 0.1f;
        mobileSensitivity = 0.6f;
        windowSensitivity = 0.3f;
        isDead = false;
    }

    public override void Fire()
    {
        // Alternates muzzles: bulletIndex 0 offsets x by -0.125 and 1 by +0.125, then wraps with %
        // 2.
        float dir = (bulletIndex == 1 ? 1 : -1) * 0.125f;
        GameObject shell = GTResourceManager.Instance.GetObject("Prefabs/Players/TankBullet");
        shell.transform.position = shellPoint.transform.position + new Vector3(dir, 0, 0);
        shell.transform.forward = shellPoint.transform.forward;
        shell.GET<TankBullet>().Init(30f);

        bulletIndex++;
        bulletIndex = bulletIndex % 2;
    }

    void OnCollisionEnter(Collision other)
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

    private void Dead()
    {
        isDead = true;

        GTWorld.Instance.EnterGameOverState(GameOverType.Crash, 1);

        // The ship is hidden, and a TankDestruction effect placed at its position and rotation
        // plays in its place.
        gameObject.SetActive(false);

        GameObject expEffect = GTResourceManager.Instance.GetObject("Prefabs/Components/TankDestruction");
        expEffect.transform.position = this.transform.position;
        expEffect.transform.eulerAngles = this.transform.eulerAngles;
        expEffect.GetComponent<TankDestruction>().ApplyExplosion();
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

                // Example: with fireRate 0.1 and a 0.02 s step, a shot fires about every sixth
                // step while held.
                if (firing && ((Time.fixedTime - lastFireTimer) > fireRate))
                {
                    Fire();
                    lastFireTimer = Time.fixedTime;
                }

                Vector3 offset = Vector3.zero;
                float sensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;

                // The anchor resets on a press or when the button was up on the last step, so a
                // new drag starts with a zero offset.
                if (Input.GetMouseButtonDown(0) || !lastTouch)
                {
                    lastTouchPos = Input.mousePosition;
                }
                lastTouch = Input.GetMouseButton(0);

                if (Input.GetMouseButton(0))
                {
                    offset = Input.mousePosition - lastTouchPos;
                    offset = new Vector3(offset.x, 0, 0);

                    lastTouchPos = Input.mousePosition;

                    if (Mathf.Abs(offset.x) > 0.001f)
                    {
                        // Roll is nudged and then eased towards ±45 against the drag direction: a
                        // drag to the right banks to -45.
                        roll += Time.fixedDeltaTime * 10f;
	                    roll = Mathf.Lerp(roll, offset.x > 0 ? -45 : 45, Time.fixedDeltaTime * 5f);
                        lastDragTimer = Time.fixedTime;
                    }
                    else if ((Time.fixedTime - lastDragTimer) > 0.1f)
                    {
                        // While held without sideways movement, roll starts easing back to level
                        // only after 0.1 s.
                        roll = Mathf.Lerp(roll, 0, Time.fixedDeltaTime * 5f);
                    }
                }
                else
                {
                    roll = Mathf.Lerp(roll, 0, Time.fixedDeltaTime * 5f);
                }

                // offset.x is bounded to ±10000 pixels, and y stays 0, so only x moves the ship
                // sideways.
                offset.x = Mathf.Clamp(offset.x, -10000, 10000);
                offset.y = 0;

                // Example: a 20-pixel drag on desktop (0.3) adds 6 units/s to x, which is 0.12 per
                // 0.02 s step on top of camera motion.
                transform.position += (GTWorld.camVelocity + offset * sensitivity) * Time.fixedDeltaTime;
                transform.eulerAngles = new Vector3(0f, 0f, roll);

                if (rb.transform.position.x > 4.5f)
                {
                    transform.position = new Vector3(4.5f, transform.position.y, transform.position.z);
                }

                if (rb.transform.position.x < -4.5f)
                {
                    transform.position = new Vector3(-4.5f, transform.position.y, transform.position.z);
                }
                break;
            case GameState.GameOver:
                transform.position += GTWorld.camVelocity * Time.fixedDeltaTime;
                roll = Mathf.Lerp(roll, 0, Time.fixedDeltaTime * 5f);
				transform.eulerAngles = new Vector3(0, 0, roll);
                break;
        }

        if (propellers != null)
        {
            for (int i = 0; i < propellers.Length; ++i)
            {
                // Each fixed step turns every propeller 30 degrees about the world z axis.
                propellers[i].rotation = Quaternion.Euler(0, 0, 30) * propellers[i].rotation;
            }
        }
    }
}

public class Ship2 : ShipBase
{}

public class Ship3 : ShipBase
{}

public class Ship4 : ShipBase
{}

public class ShipBase : MonoBehaviour
{
    public Rigidbody rb;
    public Transform shellPoint;
    public bool lastTouch = false;
    private bool firing;
    private float lastFireTimer;
    public Transform[] propellers;

    public Vector3 lastTouchPos = Vector3.zero;
    public float fireRate = 0.2f;
    /// <summary>
    /// These are defaults; Ship1.ResetPlayer overwrites fireRate and both sensitivities.
    /// </summary>
    public float mobileSensitivity = 20f;
    public float windowSensitivity = 10f;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        shellPoint = GTTools.GetBone(this.transform, "ShellPoint");

        propellers = new Transform[2];
        propellers[0] = transform.Find("Body/右边螺旋桨");
        propellers[1] = transform.Find("Body/左边螺旋桨");
    }

    public virtual void ResetPlayer()
    {
        gameObject.SetActive(true);
    }

    public virtual void Fire()
    {
    }
}
