// Stand-in for Unity's physics (Rigidbody, colliders, Collision, RaycastHit, Physics), written from what src/ calls.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse, VelocityChange }

    // Mass 1 and no gravity: a force is a change of velocity. Engine.Step damps and moves the body.
    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public float linearDamping;
        internal Vector3? moveTarget;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // The body gets there in the next fixed step; a later call before it replaces the target.
        public void MovePosition(Vector3 position)
        {
            moveTarget = position;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            linearVelocity = linearVelocity + force;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.Active<SphereCollider>().Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray<Collider>();
        }

        // The sphere swept from origin along direction for maxDistance; 0 is an overlap at origin.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            var along = direction.normalized;
            return Engine.Active<SphereCollider>()
                .Where(c => Vector3.Distance(c.transform.position, origin + along * Mathf.Clamp(Vector3.Dot(c.transform.position - origin, along), 0, maxDistance)) <= radius + c.radius)
                .Select(c => new RaycastHit { collider = c }).ToArray();
        }
    }
}
