// Stand-in for the Unity engine (not Unity's code): plain physics, where each collider is an
// axis-aligned box around its transform, and a navigation agent that walks straight.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Bodies move by their velocity under fixed gravity and never collide, and any overlap with a
    /// moving box counts as a trigger contact, while Unity sends OnTrigger messages only when a
    /// collider is marked as a trigger.
    /// </summary>
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        public bool useGravity = true;
        public float mass = 1;

        /// <summary>
        /// Acceleration is divided by mass here, as Force is, while Unity's Acceleration mode
        /// ignores mass.
        /// </summary>
        Vector3 Change(Vector3 v, ForceMode mode) =>
            mode == ForceMode.VelocityChange ? v : mode == ForceMode.Impulse ? v / mass : v / mass * Time.deltaTime;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);

        /// <summary>
        /// The torque is in the body's own axes; the spin is capped at maxAngularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * Change(torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        internal void Move(float dt)
        {
            if (useGravity)
                velocity.y -= 9.81f * dt;
            if (velocity != Vector3.zero)
                transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
        }
    }

    public class Collider : Behaviour
    {
        internal virtual Vector3 Half => new Vector3(0.5f, 0.5f, 0.5f);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Half => size * 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;

        internal override Vector3 Half => new Vector3(radius, height / 2, radius);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();

        static bool Moves(Collider c) => c.GetComponent<Rigidbody>() != null || c.GetComponent<AI.NavMeshAgent>() != null;

        static bool Overlap(Collider a, Collider b)
        {
            var d = a.transform.position - b.transform.position;
            var h = a.Half + b.Half;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter, Stay and Exit to both objects of each pair that
        /// overlaps, where one of them has a Rigidbody or a NavMeshAgent.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                body.Move(dt);
            var cols = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < cols.Length; i++)
                for (var j = i + 1; j < cols.Length; j++)
                    if (cols[i].gameObject != cols[j].gameObject && (Moves(cols[i]) || Moves(cols[j])) && Overlap(cols[i], cols[j]))
                        now.Add((cols[i], cols[j]));
            foreach (var (a, b) in now)
                Contact(a, b, _contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var (a, b) in _contacts.Where(p => !now.Contains(p) && cols.Contains(p.Item1) && cols.Contains(p.Item2)))
                Contact(a, b, "OnTriggerExit");
            _contacts = now;
        }

        static void Contact(Collider a, Collider b, string message)
        {
            Engine.Send(a.gameObject, message, b);
            Engine.Send(b.gameObject, message, a);
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        /// <summary>
        /// Hits the nearest box on the mask's layers that the ray enters within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            var best = maxDistance;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var center = c.transform.position;
                var half = c.Half;
                float near = 0, far = best;
                var hits = true;
                for (var axis = 0; axis < 3 && hits; axis++)
                {
                    var o = Axis(origin, axis);
                    var d = Axis(direction, axis);
                    var lo = Axis(center, axis) - Axis(half, axis);
                    var hi = Axis(center, axis) + Axis(half, axis);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        hits = o > lo && o < hi;
                        continue;
                    }
                    // Distances here count in lengths of direction, so a direction of length 2
                    // doubles the reach of maxDistance, while Unity measures along the normalized
                    // direction.
                    var t1 = (lo - o) / d;
                    var t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    hits = near <= far;
                }
                if (hits && near > 0 && near <= best)
                {
                    best = near;
                    hit = new RaycastHit { point = origin + direction * near, collider = c };
                }
            }
            return hit.collider != null;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks its transform straight toward the destination at speed, stopping within stoppingDistance.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;

        public float speed = 3.5f;
        public float stoppingDistance;
        /// <summary>
        /// Never read in this stub, so the agent keeps full speed up to the stopping distance,
        /// while Unity slows it near the end when this is true.
        /// </summary>
        public bool autoBraking = true;

        public Vector3 velocity { get; private set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public float remainingDistance => hasPath ? Flat(_destination - transform.position).magnitude : 0;

        public Vector3 destination
        {
            get => _destination;
            set
            {
                _destination = value;
                hasPath = true;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal void Walk(float dt)
        {
            velocity = Vector3.zero;
            var to = Flat(_destination - transform.position);
            var distance = to.magnitude;
            if (!hasPath || speed <= 0 || dt <= 0 || distance <= stoppingDistance)
                return;
            var dir = to / distance;
            transform.position += dir * Math.Min(speed * dt, distance - stoppingDistance);
            // The agent faces its heading at once here, while Unity turns it at its angularSpeed.
            transform.rotation = Quaternion.LookRotation(dir);
            velocity = dir * speed;
        }
    }
}
