// Stand-in for the game engine's 2D physics (UnityEngine): bodies move by velocity and gravity,
// colliders are axis-aligned boxes that report the steps where they start to touch. No push-back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        /// <summary>Half the box: size scaled by |localScale|, halved.</summary>
        Vector2 Half => new Vector2(size.x * Math.Abs(transform.localScale.x) / 2, size.y * Math.Abs(transform.localScale.y) / 2);

        internal bool Holds(Vector2 p, Vector2 margin)
        {
            Vector2 d = p - (Vector2)transform.position, half = Half;
            return Math.Abs(d.x) < half.x + margin.x && Math.Abs(d.y) < half.y + margin.y;
        }

        internal bool Overlaps(Collider2D o) => Holds(o.transform.position, o.Half);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => touching.Clear();

        static Collider2D[] Colliders() =>
            Engine.world.Where(g => g.Live).SelectMany(g => g.GetComponents<Collider2D>()).ToArray();

        /// <summary>The first active collider whose box holds the origin; null when there is none.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D hit = Colliders().FirstOrDefault(c => c.Holds(origin, Vector2.zero));
            // The direction is ignored and only colliders holding the origin count, unlike Unity,
            // which casts along the direction; Unity also returns a RaycastHit2D struct whose
            // collider is null on a miss, where this stub returns null.
            return hit == null ? null : new RaycastHit2D { collider = hit, point = origin };
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Engine.world.Where(g => g.Live).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToArray())
            {
                rb.velocity += new Vector2(0, -9.81f) * rb.gravityScale * dt;
                Transform t = rb.transform;
                Vector3 p = t.position;
                t.position = new Vector3(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z);
                t.rotation = Quaternion.Euler(0, 0, t.rotation.eulerAngles.z + rb.angularVelocity * dt);
            }
            Collider2D[] all = Colliders();
            bool[] body = all.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!body[i] && !body[j]) continue;
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Only enter messages are sent; Unity also sends the Stay and Exit messages
                    // while pairs keep touching and when they part.
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.Message("OnTriggerEnter2D", b, true);
                        b.gameObject.Message("OnTriggerEnter2D", a, true);
                    }
                    else
                    {
                        a.gameObject.Message("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject }, true);
                        b.gameObject.Message("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject }, true);
                    }
                }
            touching = now;
        }
    }
}
