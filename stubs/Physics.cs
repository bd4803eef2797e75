// Stand-in for the engine's physics and navigation (colliders, sphere casts, trigger enters and
// NavMeshAgent, which sits in UnityEngine in that engine version): the engine can't be had here.
// Every collider is a sphere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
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
        public Collider collider;
    }

    public static class Physics
    {
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        static List<SphereCollider> Colliders() => Engine.Find<SphereCollider>().Where(c => c.enabled).ToList();

        // The nearest collider on a masked layer that the swept sphere meets within maxDistance;
        // as in the engine, one that the sphere already overlaps at its start is not met.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var nearest = maxDistance;
            foreach (var collider in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var reach = radius + collider.radius;
                var toCenter = collider.transform.position - ray.origin;
                var along = Vector3.Dot(toCenter, ray.direction);
                var aside = toCenter.sqrMagnitude - along * along;
                var distance = along - Mathf.Sqrt(reach * reach - aside);
                if (aside <= reach * reach && distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        // At each fixed step: a collider that newly overlaps a trigger sends OnTriggerEnter to both.
        internal static void Step()
        {
            var colliders = Colliders();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius
                        && now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        Engine.Send(a.gameObject, "OnTriggerEnter", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter", a);
                    }
                }
            touching = now;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float stoppingDistance;
        public float speed = 3.5f;
        public bool updatePosition = true;
        public bool updateRotation = true;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Straight toward the destination at speed; zero within the stopping distance.
        public Vector3 desiredVelocity
        {
            get
            {
                var way = (destination ?? transform.position) - transform.position;
                return way.magnitude <= stoppingDistance ? Vector3.zero : way.normalized * speed;
            }
        }

        internal void Step()
        {
            if (enabled && updatePosition)
                transform.position += desiredVelocity * Time.fixedDeltaTime;
        }
    }
}
