// Stand-in for the Unity engine: 2D physics with boxes aligned to the axes, cameras and renderer
// visibility, with only the members that the game's scripts and the start call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box by its edges.</summary>
    internal record struct Box(float left, float bottom, float right, float top)
    {
        public static Box Around(Vector3 centre, float halfWidth, float halfHeight) =>
            new(centre.x - halfWidth, centre.y - halfHeight, centre.x + halfWidth, centre.y + halfHeight);

        /// <summary>Overlap on each axis; both above -margin means the boxes touch or overlap.</summary>
        public (float x, float y) Overlap(Box b) => (Math.Min(right, b.right) - Math.Max(left, b.left), Math.Min(top, b.top) - Math.Max(bottom, b.bottom));
        public bool Meets(Box b, float margin)
        {
            (float x, float y) = Overlap(b);
            return x > -margin && y > -margin;
        }

        /// <summary>Distance along the ray to the box, or infinity when the ray misses it.</summary>
        public float Ray(Vector2 origin, Vector2 direction, float distance)
        {
            float near = 0, far = distance;
            bool Slab(float o, float d, float low, float high)
            {
                if (d == 0) return o >= low && o <= high;
                float a = (low - o) / d, b = (high - o) / d;
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
                return near <= far;
            }
            return Slab(origin.x, direction.x, left, right) && Slab(origin.y, direction.y, bottom, top) ? near : float.PositiveInfinity;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 extent => default;

        /// <summary>The nearest Rigidbody2D on this object or a parent.</summary>
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The box that holds the collider as it follows the object's position, rotation and scale.</summary>
        internal Box box
        {
            get
            {
                Vector3 s = transform.lossyScale, side = transform.rotation * new Vector3(1, 0, 0);
                float w = extent.x * Math.Abs(s.x) / 2, h = extent.y * Math.Abs(s.y) / 2, c = Math.Abs(side.x), n = Math.Abs(side.y);
                return Box.Around(transform.position + transform.rotation * Vector3.Scale(offset, s), c * w + n * h, n * w + c * h);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
        internal override Vector2 extent => size;
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>Mass 1: an impulse changes the velocity at once, a force over the next physics step.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public bool freezeRotation;
        public float angularVelocity;
        internal Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force; else this.force += force;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public static class Physics2D
    {
        const float Gravity = -9.81f, Touch = 0.01f;
        internal static HashSet<(Collider2D, Collider2D)> contacts = new();

        static List<Collider2D> Colliders(int layerMask = -1) => Engine.Components<Collider2D>().Where(c => c.enabled && (layerMask >> c.gameObject.layer & 1) != 0).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new() { collider = Colliders(layerMask).Select(c => (c, at: c.box.Ray(origin, direction, distance))).Where(h => h.at < float.PositiveInfinity).OrderBy(h => h.at).FirstOrDefault().c };

        /// <summary>The angle is left out: boxes stay aligned to the axes.</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask) =>
            Colliders(layerMask).Where(c => c.box.Meets(Box.Around(point, size.x / 2, size.y / 2), 0)).ToArray();

        /// <summary>Moves the bodies, pushes solid ones out of solid colliders along the shallower axis,
        /// then sends Enter, Stay and Exit for the pairs that touch.</summary>
        internal static void Step(float deltaTime)
        {
            List<Collider2D> colliders = Colliders();
            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var still = colliders.Where(c => bodies[c] == null).ToDictionary(c => c, c => c.box);
            Box BoxOf(Collider2D c) => bodies[c] == null ? still[c] : c.box;
            foreach (Rigidbody2D body in Engine.Components<Rigidbody2D>())
            {
                Vector2 force = body.force;
                body.force = default;
                if (body.isKinematic) continue;
                body.velocity += (new Vector2(0, Gravity * body.gravityScale) + force) * deltaTime;
                body.transform.position += (Vector3)(body.velocity * deltaTime);
                if (!body.freezeRotation) body.transform.Rotate(0, 0, body.angularVelocity * deltaTime);
                foreach (Collider2D own in colliders.Where(c => !c.isTrigger && bodies[c] == body))
                {
                    // The deepest overlap goes first, so a body sliding over a row of tiles does not
                    // catch on their seams.
                    Box start = own.box;
                    foreach (Collider2D other in colliders.Where(c => !c.isTrigger && bodies[c] != body && start.Meets(BoxOf(c), 0))
                        .OrderByDescending(c => Area(start.Overlap(BoxOf(c)))).ToList())
                    {
                        Box a = own.box, b = BoxOf(other);
                        (float x, float y) = a.Overlap(b);
                        if (x <= 0 || y <= 0) continue;
                        if (x < y)
                        {
                            body.transform.position += new Vector3(a.left + a.right < b.left + b.right ? -x : x, 0, 0);
                            body.velocity = new Vector2(0, body.velocity.y);
                        }
                        else
                        {
                            body.transform.position += new Vector3(0, a.bottom + a.top < b.bottom + b.top ? -y : y, 0);
                            body.velocity = new Vector2(body.velocity.x, 0);
                        }
                    }
                }
            }

            // A pair is kept in list order, so that it has the same key in every step.
            var now = new HashSet<(Collider2D, Collider2D)>();
            var boxes = colliders.ToDictionary(c => c, BoxOf);
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                if (bodies[a] == null) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    if (bodies[b] != bodies[a] && (bodies[b] == null || i < j) && boxes[a].Meets(boxes[b], Touch))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !now.Contains(p)))
            {
                Send(a, b, "Exit");
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                Send(a, b, contacts.Contains((a, b)) ? "Stay" : "Enter");
            }
            contacts = now;
        }

        static float Area((float x, float y) overlap) => Math.Max(overlap.x, 0) * Math.Max(overlap.y, 0);

        static void Send(Collider2D a, Collider2D b, string phase)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                if (!self.gameObject) continue;
                if (a.isTrigger || b.isTrigger) Engine.Send(self.gameObject, $"OnTrigger{phase}2D", other);
                else Engine.Send(self.gameObject, $"OnCollision{phase}2D", new Collision2D { gameObject = other.gameObject });
            }
        }
    }

    /// <summary>An orthographic view, 10 units high, 16:9.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        internal Box view => Box.Around(transform.position, 5 * 16f / 9, 5);
    }

    public class Renderer : Component
    {
        /// <summary>True while the object's box (position, scale) meets an enabled camera's view.</summary>
        public bool isVisible { get; private set; }

        internal static void UpdateVisibility()
        {
            List<Box> views = Engine.Components<Camera>().Where(c => c.enabled).Select(c => c.view).ToList();
            foreach (Renderer r in Engine.Components<Renderer>())
            {
                Vector3 s = r.transform.lossyScale;
                Box box = Box.Around(r.transform.position, Math.Abs(s.x) / 2, Math.Abs(s.y) / 2);
                bool visible = views.Any(v => v.Meets(box, 0));
                if (visible != r.isVisible)
                {
                    r.isVisible = visible;
                    Engine.Send(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }
    }
}
