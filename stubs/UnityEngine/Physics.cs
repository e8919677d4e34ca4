// Stand-in of the Unity engine: 2D colliders and the overlap queries. Boxes are axis-aligned.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal virtual Vector2 Size => Vector2.zero;

        // Edges that only touch don't overlap.
        internal bool Overlaps(Vector2 center, Vector2 size)
        {
            Vector2 d = (Vector2)transform.position - center;
            return Math.Abs(d.x) * 2 < Size.x + size.x && Math.Abs(d.y) * 2 < Size.y + size.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D { }

    public static class Physics2D
    {
        /// <summary>
        /// The first enabled collider on an active object of the mask's layers, triggers included,
        /// that overlaps the box where its transform is now.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
            => Engine.Colliders().FirstOrDefault(
                c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Overlaps(point, size));

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
            => OverlapBox(point, Vector2.zero, 0, layerMask);
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.Layers, layerName);

        public static int GetMask(params string[] layerNames)
            => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }
}
