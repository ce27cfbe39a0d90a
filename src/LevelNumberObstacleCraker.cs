/*
 * Shrinks a pooled piece's Body child to near zero over lifeTime. Then, 0.1 seconds after that, it
 * stops the piece's motion, removes this component and returns the GameObject to the resource
 * manager under the given path.
 */
using DG.Tweening;
using UnityEngine;
using MMO.Framework;
using MMO.Framework.Resource;

public class LevelNumberObstacleCraker : MonoBehaviour
{
    private float releaseTime;
    private string path;

    private Rigidbody rb;
    private Transform body;
    /// <summary>
    /// A value of -1 means not running. Init sets it, and Update resets it after release so the
    /// release happens once.
    /// </summary>
    private float startTimer = -1;

    public void Init(float lifeTime, string path)
    {
        this.releaseTime = lifeTime;
        this.path = path;
        this.startTimer = Time.time;

        rb = GetComponent<Rigidbody>();
        this.body = this.transform.Find("Body");
        this.body.transform.localScale = Vector3.one;

        body.DOScale(Vector3.one * 0.001f, lifeTime);
    }

    private void Update()
    {
        if (this.startTimer > 0 && Time.time - this.startTimer >= releaseTime + 0.1f)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;

            Destroy(this);
            GTSingleton<GTResourceManager>.Instance.ReleaseGo(this.path, this.gameObject);

            this.startTimer = -1;
        }
    }
}
