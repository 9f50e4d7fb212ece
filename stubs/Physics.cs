// Stand-in for Unity's physics queries, cameras and renderers: every collider is a box, cameras are
// orthographic on an 800 x 600 screen, and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) =>
            Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, -1);

        /// The nearest collider on a layer of the mask; a ray that starts inside a collider misses it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            direction = direction / direction.magnitude;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                float t = c.Enter(origin, direction);
                if ((layerMask & 1 << c.gameObject.layer) == 0 || float.IsInfinity(t) || t > maxDistance) continue;
                if (hit.collider == null || t < hit.distance) hit = new RaycastHit { collider = c, distance = t };
            }
            return hit.collider != null;
        }

        internal static Collider Pick(Ray ray) => Raycast(ray, out var hit) ? hit.collider : null;
    }

    /// A box (center, size) in its object's space, turned and scaled with it.
    public class Collider : Component
    {
        public Vector3 center, size = Vector3.one;
        public bool isTrigger;
        internal virtual Vector3 Size => size;

        Vector3 Half => Vector3.Scale(transform.lossyScale, Size) / 2;

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        /// How far along the ray it enters the box; infinity where it misses or starts inside.
        internal float Enter(Vector3 origin, Vector3 direction)
        {
            var turn = Quaternion.Inverse(transform.rotation);
            Vector3 o = turn * (origin - transform.TransformPoint(center)), d = turn * direction, h = Half;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = At(o, i), di = At(d, i), hi = MathF.Abs(At(h, i));
                if (MathF.Abs(di) < 1e-6f)
                {
                    if (MathF.Abs(oi) >= hi) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                enter = MathF.Max(enter, MathF.Min(t1, t2));
                exit = MathF.Min(exit, MathF.Max(t1, t2));
            }
            return enter > 1e-4f && enter < exit ? enter : float.PositiveInfinity;
        }

        /// Whether the world-aligned boxes around the two overlap.
        internal bool Overlaps(Collider other)
        {
            Vector3 gap = transform.TransformPoint(center) - other.transform.TransformPoint(other.center);
            Vector3 reach = Extent() + other.Extent();
            return MathF.Abs(gap.x) < reach.x && MathF.Abs(gap.y) < reach.y && MathF.Abs(gap.z) < reach.z;
        }

        Vector3 Extent()
        {
            var r = transform.rotation;
            Vector3 h = Half, e = Vector3.zero;
            foreach (var axis in new[] { new Vector3(h.x, 0, 0), new Vector3(0, h.y, 0), new Vector3(0, 0, h.z) })
            {
                var a = r * axis;
                e += new Vector3(MathF.Abs(a.x), MathF.Abs(a.y), MathF.Abs(a.z));
            }
            return e;
        }
    }

    public class BoxCollider : Collider { }

    /// Upright along y; its box is the one around its radius and height.
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        internal override Vector3 Size => new Vector3(2 * radius, MathF.Max(height, 2 * radius), 2 * radius);
    }

    /// Orthographic: orthographicSize is half the view's height in world units.
    public class Camera : Behaviour
    {
        const float Width = 800, Height = 600;
        public float orthographicSize = 5;

        /// The first active, enabled camera.
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        float PixelsPerUnit => Height / 2 / orthographicSize;

        /// Pixels, and the depth along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(Width / 2 + v.x * PixelsPerUnit, Height / 2 + v.y * PixelsPerUnit, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation *
            new Vector3((s.x - Width / 2) / PixelsPerUnit, (s.y - Height / 2) / PixelsPerUnit, s.z);

        /// Starts on the camera's plane and runs along its forward.
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        public Material material => shared ??= new Material();
        internal override void Copied() => shared = shared == null ? null : new Material { color = shared.color };
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }
}
