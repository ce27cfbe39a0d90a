/*
 * Drives a ball through its Rigidbody on each physics step. During gameplay its velocity is the
 * shared camera velocity plus the pointer's drag since the last step, with screen x/y mapped onto
 * world x/z, and its x position is kept within ±4.5. At game over it only follows the camera
 * velocity.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Rigidbody rb;

    public bool lastTouch = false;
    public Vector3 lastTouchPos = Vector3.zero;
    public const float mobileSensitivity = 0.16f;
    public const float windowSensitivity = 0.16f;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void ResetPlayer()
    {}

    void FixedUpdate()
    {
        switch (GTWorld.Instance.state)
        {
            case GameState.Gameplay:
                float sensitivity = Application.isMobilePlatform ? mobileSensitivity : windowSensitivity;

                // On a fresh press, or when the button was up on the last step, the anchor is
                // reset to the current pointer. The first held step therefore yields a zero offset
                // instead of a jump.
                if (Input.GetMouseButtonDown(0) || !lastTouch)
                {
                    lastTouchPos = Input.mousePosition;
                }
                lastTouch = Input.GetMouseButton(0);

                if (Input.GetMouseButton(0))
                {
                    Vector3 offset = Input.mousePosition - lastTouchPos;
                    // Screen y becomes world z, so dragging upward pushes the ball forward.
                    offset = new Vector3(offset.x, 0, offset.y);
                    if (Input.touchCount > 1)
                    {
                        // With more than one touch, the offset for each step is capped at 42
                        // pixels.
                        offset = Vector3.ClampMagnitude(offset, 42);
                    }
                    lastTouchPos = Input.mousePosition;

                    // Example: a 10-pixel rightward drag gives 10 × 0.16 × 4 = 6.4 added to x
                    // velocity on top of the camera's.
                    rb.velocity = GTWorld.camVelocity + offset * sensitivity * 4;
                }
                else
                {
                    rb.velocity = GTWorld.camVelocity;
                }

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
