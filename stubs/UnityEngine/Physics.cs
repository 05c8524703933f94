// Stand-in for the Unity engine's physics (Physics, Physics2D, colliders, Rigidbody2D, Ray, hits): there is no
// geometry for the pointer, whose ray hits the collider of the object the pointer is on; the 2D step moves bodies
// by their velocity and sends OnCollisionEnter2D when two circles come to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        // The object the pointer is on, set by the player for each tap.
        public static GameObject PointerObject;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (PointerObject == null || !PointerObject.activeInHierarchy)
            {
                return false;
            }
            hitInfo.collider = PointerObject.GetComponent<Collider>();
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public bool isKinematic { get; set; }

        // Moves at once; the depth (z) stays.
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }

        // A unit mass over one physics step; the body does not turn.
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            velocity += force * Time.fixedDeltaTime;
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> Ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            Ignored.Add(Pair(collider1, collider2));
        }

        // One physics step, run by the engine each fixed frame. Contacts count only where one side is a
        // dynamic body, as in Unity; an ignored pair is forgotten once either collider is off.
        public static bool Simulate(float step)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.isKinematic)
                {
                    body.transform.position += (Vector3)(body.velocity * step);
                }
            }
            Ignored.RemoveWhere(p => !p.Item1.isActiveAndEnabled || !p.Item2.isActiveAndEnabled);
            CircleCollider2D[] circles = Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.enabled).ToArray();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < circles.Length; i++)
            {
                for (int j = i + 1; j < circles.Length; j++)
                {
                    CircleCollider2D a = circles[i], b = circles[j];
                    var pair = Pair(a, b);
                    if (Ignored.Contains(pair) || !(IsDynamic(a) || IsDynamic(b))
                        || Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                    {
                        continue;
                    }
                    touching.Add(pair);
                    if (!_touching.Contains(pair))
                    {
                        SendCollision(a, b);
                        SendCollision(b, a);
                    }
                }
            }
            _touching = touching;
            return true;
        }

        private static void SendCollision(Collider2D to, Collider2D other)
        {
            foreach (MonoBehaviour script in to.GetComponents<MonoBehaviour>())
            {
                Engine.SendMessage(script, "OnCollisionEnter2D", new Collision2D(other));
            }
        }

        private static bool IsDynamic(Collider2D collider)
        {
            Rigidbody2D body = collider.GetComponentInParent<Rigidbody2D>();
            return body != null && !body.isKinematic;
        }

        private static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }
    }
}
