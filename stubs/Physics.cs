// Stand-in for the Unity engine: a small 2D physics, written from the callers in src/. Bodies take
// gravity and forces, land on top of solid boxes, and overlapping colliders send trigger and
// collision messages. EngineHost runs it after FixedUpdate.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation2D
    {
        None,
        Interpolate
    }

    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }

    /// <summary>
    /// A kinematic body moves by its velocity only: no gravity, no forces, no landing.
    /// </summary>
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 force;

        public Vector2 linearVelocity;
        public float angularVelocity;
        public bool freezeRotation;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyInterpolation2D interpolation;
        public CollisionDetectionMode2D collisionDetectionMode;

        /// <summary>
        /// The body sits where its transform is.
        /// </summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// A force with mass 1, applied over the next physics step.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            this.force += force;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal abstract Vector2 Min { get; }
        internal abstract Vector2 Max { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset = Vector2.zero;

        internal override Vector2 Min => (Vector2)transform.position + offset - size * 0.5f;
        internal override Vector2 Max => (Vector2)transform.position + offset + size * 0.5f;
    }

    /// <summary>
    /// Holds only the other collider, unlike Unity's Collision2D, which also gives contact points,
    /// relative velocity and the other body.
    /// </summary>
    public class Collision2D
    {
        /// <summary>
        /// The other collider of the contact.
        /// </summary>
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Colliders this close count as touching, so a body resting on a box stays in contact.
        /// </summary>
        private const float ContactSkin = 0.01f;

        private static HashSet<(int, int)> _contacts = new HashSet<(int, int)>();

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>
        /// The angle is ignored in this stub, which always tests an axis-aligned box; Unity rotates
        /// the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Vector2 min = point - size * 0.5f;
            Vector2 max = point + size * 0.5f;

            foreach (Collider2D collider in LiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 &&
                    Overlaps(min, max, collider.Min, collider.Max, 0f))
                    return collider;
            }

            return null;
        }

        /// <summary>
        /// Bodies always read their transform here, so there is nothing to push.
        /// </summary>
        public static void SyncTransforms()
        {
        }

        internal static void Simulate(float step)
        {
            List<Collider2D> colliders = LiveColliders();

            foreach (Rigidbody2D body in Object.FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.None))
            {
                if (body.bodyType == RigidbodyType2D.Kinematic)
                {
                    body.position += body.linearVelocity * step;
                    continue;
                }

                body.linearVelocity += (gravity + body.force) * step;
                body.force = Vector2.zero;

                Vector2 move = body.linearVelocity * step;
                Collider2D own = body.GetComponent<Collider2D>();

                // Only a downward move onto a box top is stopped here; sideways and upward moves
                // pass through solid colliders, which Unity's physics would block.
                if (own != null && own.enabled && !own.isTrigger && move.y < 0f)
                    move.y = LandOnSolid(own, colliders, move, body);

                body.position += move;
            }

            SendContacts(colliders);
        }

        /// <summary>
        /// A body moving down onto the top of a solid box stops there, with no downward speed.
        /// </summary>
        private static float LandOnSolid(Collider2D own, List<Collider2D> colliders, Vector2 move, Rigidbody2D body)
        {
            float bottom = own.Min.y;
            float landingTop = float.NegativeInfinity;

            foreach (Collider2D other in colliders)
            {
                if (other.isTrigger || other.gameObject == own.gameObject)
                    continue;

                float top = other.Max.y;
                bool acrossX = own.Min.x + move.x < other.Max.x && own.Max.x + move.x > other.Min.x;

                if (acrossX && bottom >= top - ContactSkin && bottom + move.y < top && top > landingTop)
                    landingTop = top;
            }

            if (float.IsNegativeInfinity(landingTop))
                return move.y;

            body.linearVelocity.y = 0f;
            return landingTop - bottom;
        }

        private static void SendContacts(List<Collider2D> colliders)
        {
            HashSet<(int, int)> current = new HashSet<(int, int)>();

            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];

                    if (a.gameObject == b.gameObject ||
                        (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) ||
                        !Overlaps(a.Min, a.Max, b.Min, b.Max, ContactSkin))
                        continue;

                    (int, int) key = (a.id, b.id);
                    current.Add(key);

                    bool first = !_contacts.Contains(key);

                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = first ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        EngineHost.SendMessage(a.gameObject, message, b);
                        EngineHost.SendMessage(b.gameObject, message, a);
                    }
                    else
                    {
                        string message = first ? "OnCollisionEnter2D" : "OnCollisionStay2D";
                        EngineHost.SendMessage(a.gameObject, message, new Collision2D { collider = b });
                        EngineHost.SendMessage(b.gameObject, message, new Collision2D { collider = a });
                    }
                }
            }

            // Pairs that stop touching just drop out of the set: this stub never sends
            // OnTriggerExit2D or OnCollisionExit2D, which Unity does.
            _contacts = current;
        }

        private static bool Overlaps(Vector2 aMin, Vector2 aMax, Vector2 bMin, Vector2 bMax, float skin)
        {
            return aMin.x < bMax.x + skin && aMax.x > bMin.x - skin &&
                   aMin.y < bMax.y + skin && aMax.y > bMin.y - skin;
        }

        private static List<Collider2D> LiveColliders()
        {
            List<Collider2D> live = new List<Collider2D>();

            foreach (Collider2D collider in Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None))
            {
                if (collider.enabled)
                    live.Add(collider);
            }

            return live;
        }
    }
}
