// Stand-in for the Unity engine's built-in components and assets: colliders and physics queries,
// renderers, materials, text meshes, animations, audio and cameras. There is no rendering: what is
// drawn or heard is written to the engine's log.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;

        internal bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }

        /// <summary>Slab test: the distance along the ray to where it enters the box.</summary>
        internal bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// A collider without its own override is a single point at the object's position, while
        /// Unity colliders have a volume.
        /// </summary>
        internal virtual Bounds WorldBounds()
        {
            Bounds b;
            b.min = b.max = transform.position;
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>The box in world space: position, lossy scale, center and size (rotation ignored).</summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            Bounds b;
            b.min = c - half;
            b.max = c + half;
            return b;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Engine.Raycast(ray, out hitInfo); }
    }

    public class Shader : Object
    {
        /// <summary>
        /// A new shader comes back for any name here, unlike Unity, which returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Nothing plays and true comes back for any name, unlike Unity, which returns false when
        /// there is no clip of that name.
        /// </summary>
        public bool Play(string animation)
        {
            Engine.Log("animation: " + animation + " on " + gameObject.name);
            return true;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Engine.Log("sound: " + clip.name); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float aspect = (float)Screen.width / Screen.height;

        /// <summary>The ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float x = (2 * position.x / Screen.width - 1) * tan * aspect;
            float y = (2 * position.y / Screen.height - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
