// Stand-in for the Unity engine: the 2D physics, rendering and animation components that the game's
// scripts use, with only the members that they and the host example call. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box: BoxCollider2D by its size and offset, any other 2D collider a unit box; scaled by localScale.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 Size => new Vector2(1, 1);

        internal (Vector2 min, Vector2 max) Box
        {
            get
            {
                var scale = transform.localScale;
                var x = transform.position.x + offset.x * scale.x;
                var y = transform.position.y + offset.y * scale.y;
                var halfX = Math.Abs(Size.x * scale.x) / 2;
                var halfY = Math.Abs(Size.y * scale.y) / 2;
                return (new Vector2(x - halfX, y - halfY), new Vector2(x + halfX, y + halfY));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size => size;
    }

    public class PolygonCollider2D : Collider2D { }

    /// <summary>Moves by velocity each physics step: no gravity, no solid collision response.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>A 3D body of mass 1: a force changes its velocity, and it moves by that velocity each physics step.</summary>
    public class Rigidbody : Component
    {
        internal Vector3 velocity;

        public void AddForce(Vector3 force)
        {
            velocity = new Vector3(velocity.x + force.x * Time.deltaTime, velocity.y + force.y * Time.deltaTime, velocity.z + force.z * Time.deltaTime);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Every enabled collider on an active object whose box the segment from origin along direction
        /// over distance crosses, triggers included, nearest first; a box that the origin lies in counts.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var hits = new List<(float at, Collider2D collider)>();
            foreach (var collider in Host.Colliders())
            {
                var (min, max) = collider.Box;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x / length, min.x, max.x, ref near, ref far) && Slab(origin.y, direction.y / length, min.y, max.y, ref near, ref far))
                {
                    hits.Add((near, collider));
                }
            }
            return hits.OrderBy(h => h.at).Select(h => new RaycastHit2D { collider = h.collider }).ToArray();
        }

        static bool Slab(float origin, float step, float min, float max, ref float near, ref float far)
        {
            if (step == 0)
            {
                return origin >= min && origin <= max;
            }
            var t1 = (min - origin) / step;
            var t2 = (max - origin) / step;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class Material : Object
    {
        public string name;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;
    }

    public class Renderer : Behaviour { }

    public class MeshRenderer : Renderer
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer { }

    /// <summary>No state machine: it keeps its speed and the triggers set, in order.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Camera : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
