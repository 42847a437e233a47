// Stand-in for Unity's meshes, renderers and physics: axis-aligned bounds, colliders, rigidbodies
// moved by their velocity, a character controller, trigger enter and box casts. No renderer.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Compares every shape as a world axis-aligned box built from the eight transformed corners of
    /// its local box, so rotated shapes grow to enclose their corners, unlike Unity's exact shapes.
    /// </summary>
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds => Bounds.FromPoints(vertices);

        /// <summary>The unit cube of CreatePrimitive, centred on the origin.</summary>
        public static Mesh Cube(Vector3 size = default)
        {
            if (size == Vector3.zero) size = Vector3.one;
            var v = new List<Vector3>();
            var tris = new List<int>();
            foreach (var n in new[] { Vector3.right, -Vector3.right, Vector3.up, -Vector3.up, Vector3.forward, -Vector3.forward })
            {
                Vector3 a = new Vector3(n.y, n.z, n.x), b = Vector3.Cross(n, a);
                int s = v.Count;
                foreach (var (i, j) in new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) })
                    v.Add(Vector3.Scale(size, (n + a * i + b * j) * 0.5f));
                tris.AddRange(new[] { s, s + 2, s + 1, s, s + 3, s + 2 });
            }
            return new Mesh { name = "Cube", vertices = v.ToArray(), triangles = tris.ToArray() };
        }
    }

    public class Material : Object { public Color color = Color.white; }
    public class MaterialPropertyBlock
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }
    public class Sprite : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        public readonly Dictionary<int, MaterialPropertyBlock> propertyBlocks = new Dictionary<int, MaterialPropertyBlock>();
        public Bounds bounds => Physics.WorldBounds(transform, GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? new Bounds());
        public void SetPropertyBlock(MaterialPropertyBlock block, int materialIndex) => propertyBlocks[materialIndex] = block;
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        protected virtual Bounds LocalBounds => GetComponent<MeshFilter>()?.sharedMesh?.bounds ?? new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => Physics.WorldBounds(transform, LocalBounds);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        protected override Bounds LocalBounds => new Bounds(center, size);
    }
    public class MeshCollider : Collider { public bool convex; }

    public class Collision { public Collider collider; }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1, drag;
        /// <summary>
        /// Velocity changes at once rather than at the next physics step, and Acceleration is
        /// divided by mass like Force, unlike Unity, where Acceleration ignores mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force : force / mass * Time.fixedDeltaTime;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection, point;
        public GameObject gameObject => collider.gameObject;
    }

    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f;
        public Vector3 center = new Vector3(0, 1, 0);
        public Vector3 velocity { get; private set; }
        protected override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2, height, radius * 2));

        /// <summary>Moves in x and z only; every collider touched after the move is reported.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            // Applies no gravity, is not blocked by what it hits and always returns true, unlike
            // Unity, which applies gravity, stops at colliders and returns whether the controller
            // is grounded.
            var step = new Vector3(speed.x, 0, speed.z) * Time.fixedDeltaTime;
            transform.position += step;
            velocity = step / Time.fixedDeltaTime;
            if (step == Vector3.zero) return true;
            foreach (var other in Physics.Colliders().Where(c => !c.isTrigger && !c.transform.IsChildOf(transform) && c.bounds.Intersects(bounds)).ToList())
                SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = other, moveDirection = step.normalized, point = other.bounds.ClosestPoint(transform.position) });
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static Bounds WorldBounds(Transform t, Bounds local) => Corners(local, t.TransformPoint);

        static Bounds Corners(Bounds local, System.Func<Vector3, Vector3> toWorld) => Bounds.FromPoints(Enumerable.Range(0, 8)
            .Select(i => toWorld(local.center + Vector3.Scale(local.extents, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1)))).ToArray());

        internal static IEnumerable<Collider> Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);

        internal static void Step()
        {
            foreach (var rb in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
                if (!rb.isKinematic)
                {
                    // Adds no gravity, unlike Unity, where a rigidbody falls by default.
                    rb.transform.position += rb.velocity * Time.fixedDeltaTime;
                    rb.velocity *= Mathf.Clamp01(1 - rb.drag * Time.fixedDeltaTime);
                }
            var all = Colliders().ToList();
            foreach (var trigger in all.Where(c => c.isTrigger))
                foreach (var mover in all.Where(c => c != trigger && (c.attachedRigidbody || c is CharacterController)))
                {
                    bool now = trigger.bounds.Intersects(mover.bounds);
                    if (!now) touching.Remove((trigger, mover));
                    else if (touching.Add((trigger, mover)))
                    {
                        // Only entry is reported here; Unity also sends OnTriggerStay and
                        // OnTriggerExit.
                        trigger.SendMessage("OnTriggerEnter", mover);
                        mover.SendMessage("OnTriggerEnter", trigger);
                    }
                }
            touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
        }

        /// <summary>The oriented box swept along direction, as the bounds of its corners; colliders it
        /// starts in are hit at distance 0.</summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            Bounds box = Corners(new Bounds(Vector3.zero, halfExtents * 2), p => center + orientation * p);
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToList())
            {
                Bounds b = c.bounds;
                float enter = 0, exit = maxDistance;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float lo = b.min[i] - box.max[i], hi = b.max[i] - box.min[i];
                    if (d[i] == 0) { if (lo > 0 || hi < 0) enter = exit + 1; continue; }
                    float t1 = lo / d[i], t2 = hi / d[i];
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                }
                if (enter > exit) continue;
                hits.Add(new RaycastHit { collider = c, distance = enter, point = b.ClosestPoint(center + d * enter) });
            }
            return hits.ToArray();
        }

        /// <summary>
        /// The position and rotation arguments are ignored in favour of the collider's current
        /// bounds, unlike Unity, which places the collider at the given pose.
        /// </summary>
        public static Vector3 ClosestPoint(Vector3 point, Collider collider, Vector3 position, Quaternion rotation) =>
            collider.bounds.ClosestPoint(point);
    }
}
