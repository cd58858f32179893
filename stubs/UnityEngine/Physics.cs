// Stand-in for the Unity engine's physics queries. Every collider is a sphere at its transform;
// there is no contact simulation (the host sends OnTriggerEnter itself).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal virtual float size => 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// Unlike Unity, which scales the radius by the transform's largest scale axis, the radius
        /// is used unscaled here.
        /// </summary>
        internal override float size => radius;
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
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>
        /// Colliders whose component is disabled still count here; Unity skips them.
        /// </summary>
        static Collider[] Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results)
        {
            int count = 0;
            foreach (var collider in Colliders())
                if (count < results.Length && Vector3.Distance(collider.transform.position, position) <= radius + collider.size)
                    results[count++] = collider;
            return count;
        }

        /// <summary>The nearest collider along the ray within maxDistance; colliders that hold the origin are passed over.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (var collider in Colliders())
            {
                var toCenter = collider.transform.position - ray.origin;
                float along = Vector3.Dot(toCenter, ray.direction);
                float square = collider.size * collider.size - (Vector3.Dot(toCenter, toCenter) - along * along);
                if (toCenter.magnitude <= collider.size || square < 0) continue;
                float distance = along - MathF.Sqrt(square);
                if (distance >= 0 && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }
}
