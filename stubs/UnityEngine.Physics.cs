// Stand-in for the Unity engine's physics, rendering and sound components (UnityEngine.Physics,
// Collider, Rigidbody, WheelCollider, Collision, Camera, AudioSource, LensFlare, Material).
// None of them is rebuilt: bodies hold the velocity the host gives them, a collider is the box of
// its transform's position and scale, which Physics.Raycast finds; cameras, lights and sounds only
// keep their settings and play state. The host delivers contacts with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Physics
    {
        static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredPairs.Add(pair); else ignoredPairs.Remove(pair);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredPairs.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, ~0);
        }

        /// <summary>The nearest box collider on the mask's layers that the ray enters within the distance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Boxes())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float distance;
                if (c.Enter(origin, dir, out distance) && distance <= best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { point = origin + dir * distance, distance = distance, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static List<Collider> Boxes()
        {
            return GameObject.world.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider>()).Where(c => !(c is WheelCollider)).ToList();
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>()) return t.GetComponent<Rigidbody>();
                return null;
            }
        }

        /// <summary>Slab test against the box; a ray that starts inside the box does not hit it.</summary>
        internal bool Enter(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 centre = transform.position, half = transform.lossyScale * 0.5f;
            float near = 0f, far = float.MaxValue;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] lo = { centre.x - Math.Abs(half.x), centre.y - Math.Abs(half.y), centre.z - Math.Abs(half.z) };
            float[] hi = { centre.x + Math.Abs(half.x), centre.y + Math.Abs(half.y), centre.z + Math.Abs(half.z) };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] >= lo[i] && o[i] <= hi[i];
                if (Math.Abs(d[i]) < 1e-6f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return !inside && near <= far;
        }
    }

    /// <summary>A wheel's contact: a ray down from the wheel to the ground within its reach.</summary>
    public class WheelCollider : Collider
    {
        const float reach = 1f;
        public float steerAngle;
        public float rpm;

        public bool GetGroundHit(out WheelHit hit)
        {
            RaycastHit ray;
            bool grounded = Physics.Raycast(transform.position, -transform.up, out ray, reach);
            hit = new WheelHit { point = ray.point, collider = ray.collider };
            return grounded;
        }
    }

    public struct WheelHit
    {
        public Vector3 point;
        public Collider collider;
    }

    /// <summary>A contact that the host reports: the collider touched, and the object of its body.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public GameObject gameObject
        {
            get { return collider.attachedRigidbody ? collider.attachedRigidbody.gameObject : collider.gameObject; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 centerOfMass;
        public float maxAngularVelocity = 7f;
        public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>How many times the sound was started, as a listener would count them.</summary>
        public int timesPlayed { get; private set; }
        public void Play() { isPlaying = true; timesPlayed++; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class LensFlare : Behaviour
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName)
        {
            Color color;
            return colors.TryGetValue(propertyName, out color) ? color : Color.white;
        }
    }
}
