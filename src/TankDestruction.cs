/*
 * Plays a tank explosion. ApplyExplosion plays one random sound and scatters Num pooled debris
 * pieces, each with a random offset, rotation, scale, lifetime and push. It then starts a timer,
 * and Update destroys this object once the timer runs out.
 */
using MMO.Framework;
using MMO.Framework.Resource;
using UnityEngine;

public class TankDestruction : MonoBehaviour
{
	public Vector3 Force;
	public int Num;
	public AudioClip[] Sounds;

	private float explosionTimer = 0.0f;

	public float RandomMinScale = 20f; 	// Defines the obstacle minimum scale (use decimals)
    public float RandomMaxScale = 20f; 	// Defines the obstacle maximum scale (use decimals)
    public float LifeTimeObjectMin = 2f;  // Obstacle life duration minimum seconds   
    public float LifeTimeObjectMax = 3f;  // Obstacle life duration maximum seconds

	public void ApplyExplosion()
    {
		if (Sounds.Length > 0)
        {
			AudioSource.PlayClipAtPoint(Sounds[Random.Range(0,Sounds.Length)],transform.position);
		}
		if (Num > 0){

			for (var i = 0; i < Num; i++)
            {
				// Integer Random.Range excludes its maximum, so offsets span -0.5 to 0.45 in X and
				// Z and 0 to 0.95 upward.
				Vector3 offset = new Vector3(Random.Range(-10, 10), Random.Range(0, 20), Random.Range(-10, 10)) * 0.05f;
				GameObject cracker = GTResourceManager.Instance.GetObject("Prefabs/Components/Cracker");
				cracker.transform.position = transform.position + offset;
				cracker.transform.rotation = Random.rotation;
				float crackerScale = Random.Range(RandomMinScale, RandomMaxScale);
				// A scale of zero or below leaves the prefab's own scale.
				if (crackerScale > 0)
					cracker.transform.localScale = new Vector3(crackerScale, crackerScale, crackerScale);
				float lifeTime = Random.Range(LifeTimeObjectMin, LifeTimeObjectMax);
				// Passes the lifetime and pool path to the debris piece, which decides when to
				// return itself to the pool.
				GTTools.GET<LevelNumberObstacleCraker>(cracker).Init(lifeTime, "Prefabs/Components/Cracker");
				if(cracker.GetComponent<Rigidbody>()){
					// Each axis of the push is drawn between minus and plus the matching Force
					// component.
					Vector3 throwForce = new Vector3(Random.Range(-Force.x, Force.x), Random.Range(-Force.y, Force.y), Random.Range(-Force.z, Force.z));
					cracker.GetComponent<Rigidbody>().AddForce(throwForce);
				}

			}
		}
		explosionTimer = Time.time;

	}

	void Update()
	{
		// explosionTimer stays 0 until ApplyExplosion runs, so the object is destroyed 5 seconds
		// after the explosion.
		if (explosionTimer > 0)
        {
			if (Time.time - explosionTimer > 5)
            {
				Destroy(this.gameObject);
			}
		}
	}
}
