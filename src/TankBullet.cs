/*
 * Moves a pooled bullet. Init gives it speed along its forward axis and plays its sound; 0.8
 * seconds later it stops and returns to the resource manager's pool under its prefab path.
 */
using MMO.Framework.Resource;
using UnityEngine;
public class TankBullet : MonoBehaviour
{
    public Rigidbody rb;
    public AudioSource audioSource;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
    }

    public void Init(float speed)
    {
        rb = GetComponent<Rigidbody>();
        rb.velocity = transform.forward * speed;
        audioSource.Play();
        // At speed 30, the bullet travels about 24 units before it is released.
        Invoke("DestroySelf", 0.8f);
    }

    public void DestroySelf()
    {
        // Clears the pending timed call, so releasing the bullet early does not release it again
        // later.
        CancelInvoke();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        GTResourceManager.Instance.ReleaseGo("Prefabs/Players/TankBullet", gameObject, true);
    }

    void OnDestroy()
    {
        CancelInvoke();
    }
}
