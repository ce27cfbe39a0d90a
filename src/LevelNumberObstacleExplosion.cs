/*
 * Plays a random clip and scatters Num cube fragments, fetched from the resource manager, around
 * this object. Each fragment gets a random offset, rotation, scale, lifetime and force, and takes
 * the given material. Update destroys this object 5 seconds after ApplyExplosion runs.
 */
using UnityEngine;
using MMO.Framework;
using MMO.Framework.Resource;

public class LevelNumberObstacleExplosion : MonoBehaviour
{
	public Vector3 Force;
	public int Num;
	public AudioClip[] Sounds;
	private float explosionTimer;

	public float RandomMinScale = 20;
    public float RandomMaxScale = 20;
	
	public float LifeTimeObjectMin = 2;
	public float LifeTimeObjectMax = 3;
	
    public void ApplyExplosion(Material mat)
    {
        if (Sounds.Length > 0)
        {
            AudioSource.PlayClipAtPoint(Sounds[Random.Range(0, Sounds.Length)], transform.position);
        }

        if (Num > 0)
        {
            for (int i = 0; i < Num; ++i)
            {
                // Integer Random.Range excludes its maximum, so after the 0.05 scale the offset
                // spans [-0.5, 0.45] in x and z and [0, 0.95] in y.
                Vector3 offset = new Vector3(Random.Range(-10, 10), Random.Range(0, 20), Random.Range(-10, 10)) * 0.05f;
                GameObject go = GTResourceManager.Instance.GetObject("Prefabs/Components/CrackerCube");
                go.transform.position = this.transform.position + offset;
                go.transform.rotation = Random.rotation;
				float randomscale = Random.Range(RandomMinScale, RandomMaxScale);
				// A scale of zero or below leaves the prefab's own scale.
				if (randomscale > 0)
				{
					go.transform.localScale = new Vector3(randomscale, randomscale, randomscale);
				}
				float time = Random.Range(LifeTimeObjectMin, LifeTimeObjectMax);
				
				// The fragment is given its random lifetime and the prefab path it was fetched
				// from.
				GTTools.GET<LevelNumberObstacleCraker>(go).Init(time, "Prefabs/Components/CrackerCube");

                if (go.GetComponent<Rigidbody>())
                {
                    // Each force component is drawn separately within the matching component range
                    // of Force.
                    Vector3 force = new Vector3(Random.Range(-Force.x, Force.x), Random.Range(-Force.y, Force.y), Random.Range(-Force.z, Force.z));
                    go.GetComponent<Rigidbody>().AddForce(force);
                }
                go.GetComponentInChildren<MeshRenderer>().material = mat;
            }
        }

        explosionTimer = Time.time;
    }

    void Update()
    {
        // explosionTimer stays 0 until ApplyExplosion sets it, so an object that has not exploded
        // is not removed by this check.
        if (explosionTimer > 0)
        {
            if ((Time.time - explosionTimer) > 5)
                Destroy(gameObject);
        }
    }
}
