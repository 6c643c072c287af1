/*
 * Stand-in for the Unity engine's physics, cut down to what the game's scripts need: box
 * colliders tested as rotated rectangles after each fixed step, sending the trigger and collision
 * messages, and the few 3D calls of the standard-asset effects. No simulation of forces.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2[] Corners() => new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) }
            .Select(c => (Vector2)transform.TransformPoint(new Vector3(offset.x + c.Item1 * size.x / 2, offset.y + c.Item2 * size.y / 2)))
            .ToArray();
    }

    public class Rigidbody2D : Component
    {
        public void MovePosition(Vector2 position)
        {
            // The transform moves at once. Unity's Rigidbody2D.MovePosition moves the body during
            // the next physics step.
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        internal Collision2D(Collider2D other) { collider = other; }
    }

    public static class Physics2D
    {
        static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static List<(BoxCollider2D, BoxCollider2D)> touching = new List<(BoxCollider2D, BoxCollider2D)>();

        internal static void Reset() { ignoredLayers.Clear(); touching.Clear(); }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        /// <summary>After a fixed step: new overlaps enter, ended ones exit.</summary>
        internal static void Simulate()
        {
            var colliders = Engine.Active<BoxCollider2D>().Where(c => c.enabled).ToList();
            var now = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Meet(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            var before = touching;
            touching = now;
            foreach (var (a, b) in now.Where(p => !Contains(before, p)))
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Engine.SendTo(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b));
                Engine.SendTo(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D(a));
            }
            // Only pairs involving a trigger get an exit message here, so two solid colliders that
            // stop touching send no OnCollisionExit2D, which Unity does send. The Stay messages
            // Unity sends for pairs that are still touching are not sent either.
            foreach (var (a, b) in before.Where(p => p.Item1 && p.Item2 && !Contains(now, p)))
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendTo(a.gameObject, "OnTriggerExit2D", b);
                    Engine.SendTo(b.gameObject, "OnTriggerExit2D", a);
                }
        }

        static bool Contains(List<(BoxCollider2D, BoxCollider2D)> pairs, (BoxCollider2D a, BoxCollider2D b) p) =>
            pairs.Contains(p) || pairs.Contains((p.b, p.a));

        static bool Meet(BoxCollider2D a, BoxCollider2D b)
        {
            Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if ((ra == null && rb == null) || ra == rb) return false;
            if (ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) return false;
            Vector2[] pa = a.Corners(), pb = b.Corners();
            return !Separated(pa, pb) && !Separated(pb, pa);
        }

        /// <summary>True when an edge normal of the first rectangle splits the two.</summary>
        static bool Separated(Vector2[] pa, Vector2[] pb)
        {
            for (int i = 0; i < 2; i++)
            {
                Vector2 edge = pa[i + 1] - pa[i], axis = new Vector2(-edge.y, edge.x);
                float minA = pa.Min(p => p.x * axis.x + p.y * axis.y), maxA = pa.Max(p => p.x * axis.x + p.y * axis.y);
                float minB = pb.Min(p => p.x * axis.x + p.y * axis.y), maxB = pb.Max(p => p.x * axis.x + p.y * axis.y);
                if (maxA <= minB || maxB <= minA) return true;
            }
            return false;
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => Engine.layers.IndexOf(layerName);
    }

    public class Collider : Behaviour
    {
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>An impulse away from the centre, less with distance, lifted by the upward modifier.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
        {
            Vector3 away = transform.position - (position - Vector3.up * upwardsModifier);
            float falloff = radius > 0 ? Mathf.Clamp(1 - (transform.position - position).magnitude / radius, 0, 1) : 1;
            velocity += away.normalized * force * falloff;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Only the collider's transform position is tested against the radius, so a large collider
        /// whose centre lies outside the sphere is missed. Unity tests the collider's actual shape
        /// against the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.Active<Collider>().Where(c => c.enabled && (c.transform.position - position).magnitude <= radius).ToArray();
    }
}
