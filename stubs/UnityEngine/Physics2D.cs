// Stand-in for Unity's 2D physics. Nothing is simulated: bodies move only when code moves them, and contacts
// are what the host says (Host.Contact). The queries are plain geometry over the active, enabled boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Turns each active, enabled Collider2D into an axis-aligned world box, and OverlapPoint,
    /// OverlapCircleAll and Raycast test those boxes in turn, with Raycast clipping its ray against
    /// each box's x and y ranges and keeping the nearest entry.
    /// </summary>
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Collider2D : Behaviour
    {
        [SerializeField]
        private bool m_IsTrigger;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        internal virtual Rect WorldBox
        {
            get { Vector3 p = transform.position; return new Rect(p.x, p.y, 0, 0); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_Size = Vector2.one;
        [SerializeField]
        private Vector2 m_Offset;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        internal override Rect WorldBox
        {
            get
            {
                // The box keeps the world axes and ignores rotation; Unity turns a BoxCollider2D
                // with its transform.
                Vector3 centre = transform.TransformPoint(m_Offset);
                Vector3 scale = transform.lossyScale;
                float w = Mathf.Abs(m_Size.x * scale.x), h = Mathf.Abs(m_Size.y * scale.y);
                return new Rect(centre.x - w / 2, centre.y - h / 2, w, h);
            }
        }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField]
        private float m_GravityScale = 1;
        [SerializeField]
        private float m_Mass = 1;
        [SerializeField]
        private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField]
        private bool m_Simulated = true;

        public Vector2 velocity { get; set; }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }

        // A force acts for one physics step: the body's velocity changes by force / mass * fixedDeltaTime.
        public void AddForce(Vector2 force)
        {
            if (m_Simulated && m_BodyType == RigidbodyType2D.Dynamic)
                velocity += force * (Time.fixedDeltaTime / m_Mass);
        }

        public void MovePosition(Vector2 position)
        {
            // The transform moves at once here; Unity applies MovePosition during the next physics
            // step.
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public class DistanceJoint2D : Behaviour
    {
        [SerializeField]
        private float m_Distance = 1;

        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public class Collision2D
    {
        private readonly Collider2D m_Other;

        internal Collision2D(Collider2D other)
        {
            m_Other = other;
        }

        public Collider2D collider { get { return m_Other; } }
        public GameObject gameObject { get { return m_Other.gameObject; } }
        public Transform transform { get { return m_Other.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        // The active, enabled colliders of the scenes, the latest made first (taken as the topmost).
        private static IEnumerable<Collider2D> Colliders()
        {
            // Colliders on a Rigidbody2D whose simulated is off still count here; Unity leaves
            // them out of queries.
            return Engine.SceneObjects().Reverse()
                .Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Collider2D>())
                .Where(c => c.enabled);
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            return Colliders().FirstOrDefault(c => Contains(c.WorldBox, point));
        }

        private static bool Contains(Rect r, Vector2 p)
        {
            return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c =>
            {
                Rect r = c.WorldBox;
                Vector2 nearest = new Vector2(Mathf.Clamp(point.x, r.xMin, r.xMax), Mathf.Clamp(point.y, r.yMin, r.yMax));
                return Vector2.Distance(nearest, point) <= radius;
            }).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders())
            {
                Rect r = c.WorldBox;
                float tMin = 0, tMax = distance;
                if (!Slab(origin.x, d.x, r.xMin, r.xMax, ref tMin, ref tMax) || !Slab(origin.y, d.y, r.yMin, r.yMax, ref tMin, ref tMax))
                    continue;
                if (tMin < bestT)
                {
                    bestT = tMin;
                    best = new RaycastHit2D { collider = c, distance = tMin, point = origin + d * tMin };
                }
            }
            return best;
        }

        private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Mathf.Abs(d) < 1e-8f)
                return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2)
            {
                float t = t1;
                t1 = t2;
                t2 = t;
            }
            tMin = Mathf.Max(tMin, t1);
            tMax = Mathf.Min(tMax, t2);
            return tMin <= tMax;
        }
    }
}
