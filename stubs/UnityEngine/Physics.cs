// Stand-in for the Unity engine: bodies and colliders keep their values, but there is no scene
// geometry and no simulation. No body is moved, and a cast hits nothing, except that a ray from the
// camera through the pointer hits the collider a host has put under it.
namespace UnityEngine
{
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public static class Physics
    {
        static Collider underPointer;

        // The stand-in's own: the collider under the pointer in the coming frame, cleared when the
        // frame ends.
        public static void SetUnderPointer(Collider collider) => underPointer = collider;

        internal static void EndFrame() => underPointer = null;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (underPointer == null || !underPointer.gameObject.activeInHierarchy)
            {
                return false;
            }
            Vector3 point = underPointer.transform.position;
            hitInfo = new RaycastHit { collider = underPointer, point = point, distance = Vector3.Distance(ray.origin, point) };
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask) => false;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => new Collider[0];

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
        }
    }
}
