// Stand-in for the Unity engine's physics queries and camera (not the engine itself): axis-aligned
// box colliders on live objects, overlap and ray tests that honour layer masks, and a camera that
// looks straight down on the ground.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal Vector3 Min => transform.position + center - size / 2;
        internal Vector3 Max => transform.position + center + size / 2;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 p_origin, Vector3 p_direction) { origin = p_origin; direction = p_direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static BoxCollider[] Boxes(int p_layerMask) =>
            Engine.Live<BoxCollider>().Where(c => c.enabled && (p_layerMask & 1 << c.gameObject.layer) != 0).ToArray();

        // How far a value lies outside [lo, hi].
        static float Gap(float p_value, float p_lo, float p_hi) => p_value < p_lo ? p_lo - p_value : p_value > p_hi ? p_value - p_hi : 0;

        public static Collider[] OverlapSphere(Vector3 p_center, float p_radius, int p_layerMask = -1) =>
            Boxes(p_layerMask).Where(c => new Vector3(Gap(p_center.x, c.Min.x, c.Max.x), Gap(p_center.y, c.Min.y, c.Max.y), Gap(p_center.z, c.Min.z, c.Max.z)).sqrMagnitude <= p_radius * p_radius).ToArray();

        // The orientation is not used: boxes stay aligned with the axes.
        public static Collider[] OverlapBox(Vector3 p_center, Vector3 p_halfExtents, Quaternion p_orientation, int p_layerMask = -1) =>
            Boxes(p_layerMask).Where(c => Enumerable.Range(0, 3).All(i => Gap(p_center[i], c.Min[i], c.Max[i]) <= p_halfExtents[i])).ToArray();

        // The nearest box that the ray enters within the distance.
        public static bool Raycast(Ray p_ray, out RaycastHit p_hit, float p_maxDistance = Mathf.Infinity, int p_layerMask = -1)
        {
            p_hit = new RaycastHit { distance = Mathf.Infinity };
            foreach (BoxCollider box in Boxes(p_layerMask))
            {
                float near = 0, far = p_maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = p_ray.origin[i], d = p_ray.direction[i];
                    if (MathF.Abs(d) < 1e-6f)
                    {
                        if (o < box.Min[i] || o > box.Max[i]) near = Mathf.Infinity;
                        continue;
                    }
                    float t1 = (box.Min[i] - o) / d, t2 = (box.Max[i] - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near <= far && near < p_hit.distance)
                    p_hit = new RaycastHit { distance = near, point = p_ray.origin + p_ray.direction * near, collider = box };
            }
            return p_hit.collider;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();

        // A 1600 x 900 screen shows 2 * orthographicSize world units from bottom to top, with the
        // screen's up along the world's z.
        public Ray ScreenPointToRay(Vector3 p_pixel)
        {
            float unitsPerPixel = 2 * orthographicSize / 900;
            return new Ray(transform.position + new Vector3((p_pixel.x - 800) * unitsPerPixel, 0, (p_pixel.y - 450) * unitsPerPixel), Vector3.down);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        // A screen-space overlay canvas: screen pixels are world units, so the camera is not used.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform p_rect, Vector2 p_screenPoint, Camera p_camera, out Vector2 p_localPoint)
        {
            p_localPoint = p_rect.InverseTransformPoint(p_screenPoint);
            return true;
        }
    }
}
