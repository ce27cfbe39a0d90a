// Unity engine stand-in (not Unity): rigidbodies that move by their velocity and axis-aligned box
// colliders that report when they start to overlap. No contact forces, no gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        internal Vector3 force;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>A continuous force, applied over the next physics step.</summary>
        public void AddForce(Vector3 force)
        {
            this.force += force;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collision
    {
        internal Collision(Collider other)
        {
            gameObject = other.gameObject;
        }

        /// <summary>
        /// Only the other object and its transform are carried here, while Unity's Collision also
        /// gives the contact points, relative velocity, collider and rigidbody.
        /// </summary>
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    internal static class Physics
    {
        internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in EngineHost.bodies.ToArray())
            {
                if (rb.gameObject.activeInHierarchy)
                {
                    Move(rb, dt);
                }
            }
            Detect();
        }

        private static void Move(Rigidbody rb, float dt)
        {
            RigidbodyConstraints c = rb.constraints;
            Vector3 v = (rb.velocity + rb.force / rb.mass * dt) * Math.Max(0, 1 - rb.drag * dt);
            rb.force = Vector3.zero;
            v = new Vector3(Free(c, RigidbodyConstraints.FreezePositionX, v.x), Free(c, RigidbodyConstraints.FreezePositionY, v.y), Free(c, RigidbodyConstraints.FreezePositionZ, v.z));
            rb.velocity = v;
            if (v.magnitude > 0)
            {
                rb.transform.position += v * dt;
            }
            Vector3 w = rb.angularVelocity * Math.Max(0, 1 - rb.angularDrag * dt);
            w = new Vector3(Free(c, RigidbodyConstraints.FreezeRotationX, w.x), Free(c, RigidbodyConstraints.FreezeRotationY, w.y), Free(c, RigidbodyConstraints.FreezeRotationZ, w.z));
            rb.angularVelocity = w;
            if (w.magnitude > 0)
            {
                rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
            }
        }

        private static float Free(RigidbodyConstraints c, RigidbodyConstraints axis, float value) => (c & axis) != 0 ? 0 : value;

        /// <summary>Finds the pairs that overlap now and did not in the last step, one of them with a rigidbody.</summary>
        private static void Detect()
        {
            List<(BoxCollider col, Vector3 min, Vector3 max, bool body)> boxes = new List<(BoxCollider, Vector3, Vector3, bool)>();
            foreach (Collider c in EngineHost.colliders)
            {
                if (c is BoxCollider box && box.gameObject.activeInHierarchy)
                {
                    // This box ignores the transform's rotation and has no centre offset, so it
                    // stays aligned with the world axes around the object's position; Unity's
                    // BoxCollider turns with its transform and can be shifted by its center.
                    Vector3 s = Vector3.Scale(box.size, box.transform.lossyScale) / 2;
                    Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                    Vector3 p = box.transform.position;
                    boxes.Add((box, p - half, p + half, box.GetComponentInParent<Rigidbody>() != null));
                }
            }
            boxes.Sort((a, b) => a.min.z.CompareTo(b.min.z));
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                var a = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].min.z < a.max.z; j++)
                {
                    var b = boxes[j];
                    if ((a.body || b.body) && a.col.gameObject != b.col.gameObject
                        && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
                    {
                        var key = a.col.id < b.col.id ? (a.col.id, b.col.id) : (b.col.id, a.col.id);
                        now.Add(key);
                        if (!contacts.Contains(key))
                        {
                            entered.Add((a.col, b.col));
                        }
                    }
                }
            }
            contacts = now;
            // Only enter messages are sent here; Unity also sends OnCollisionStay,
            // OnCollisionExit, OnTriggerStay and OnTriggerExit.
            foreach ((Collider a, Collider b) in entered)
            {
                if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    EngineHost.SendToObject(a.gameObject, "OnTriggerEnter", b);
                    EngineHost.SendToObject(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    EngineHost.SendToObject(a.gameObject, "OnCollisionEnter", new Collision(b));
                    EngineHost.SendToObject(b.gameObject, "OnCollisionEnter", new Collision(a));
                }
            }
        }
    }
}
