// Stand-in for Unity's 2D physics (Collider2D, BoxCollider2D, Rigidbody2D, Collision2D, RaycastHit2D, Physics2D): plain data and events, nothing rendered/simulated.
// Nothing moves or collides by itself: collision and trigger messages reach scripts only when a host calls them.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        // Kept as given (a host sets bounds); nothing is measured.
        public Bounds bounds;

        // The point of bounds nearest to position.
        public Vector2 ClosestPoint(Vector2 position)
        {
            return new Vector2(Math.Max(bounds.min.x, Math.Min(bounds.max.x, position.x)), Math.Max(bounds.min.y, Math.Min(bounds.max.y, position.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // No simulation: forces are taken and change nothing.
        public void AddForce(Vector2 force) { }
        public void AddTorque(float torque) { }
    }

    // What a host passes to OnCollisionEnter2D/Exit2D: the other collider.
    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // Nothing is simulated: a ray hits the first active collider whose bounds (as a host set them) hold its origin; the direction is not followed.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                Bounds b = c.bounds;
                if (b.size.x > 0 && b.size.y > 0 && origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y)
                    return new RaycastHit2D { collider = c };
            }
            return default(RaycastHit2D);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }
    }
}
