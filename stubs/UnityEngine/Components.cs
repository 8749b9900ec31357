// Stand-in for the Unity engine's components, physics queries and input (not the engine): plain state that the
// scripts set and read, ray casts against box colliders, and input that the host sets each frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        /// <summary>
        /// These are fixed at 800 by 600 in this stub; in Unity they are read-only and follow the
        /// size of what the camera renders to.
        /// </summary>
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float HalfHeight(float depth) => depth * MathF.Tan(fieldOfView * MathF.PI / 360f);

        /// <summary>z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * pixelWidth / pixelHeight;
            var local = new Vector3((p.x / pixelWidth * 2 - 1) * w, (p.y / pixelHeight * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z), w = h * pixelWidth / pixelHeight;
            return new Vector3((local.x / w + 1) / 2 * pixelWidth, (local.y / h + 1) / 2 * pixelHeight, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
    }

    /// <summary>A box of size around center, in its object's own axes.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);

        internal override bool Raycast(Ray ray, out float distance)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - transform.position) - center, d = inverse * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(ds[i]) < 1e-9f)
                {
                    if (MathF.Abs(os[i]) > half[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public float distance { get; internal set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; }
        public Collision(Vector3 relativeVelocity) { this.relativeVelocity = relativeVelocity; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);

        /// <summary>The nearest enabled collider of an active object, triggers included, layer 2 (Ignore Raycast) left out.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var ray = new Ray(origin, direction);
            foreach (var o in Engine.objects.Where(o => o.activeInHierarchy && o.layer != 2))
                foreach (var c in o.GetComponents<Collider>())
                    if (c.enabled && c.Raycast(ray, out float d) && (hitInfo.collider == null || d < hitInfo.distance))
                        hitInfo = new RaycastHit { collider = c, distance = d };
            return hitInfo.collider != null;
        }
    }

    /// <summary>
    /// Nothing moves a Rigidbody in this stub: velocity is never applied and gravity never pulls,
    /// while Unity's physics step does both.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// This is a plain field that returns the assigned material itself, while Unity's
        /// Renderer.material gives the renderer its own copy on first access.
        /// </summary>
        public Material material;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played; Rebind clears it.</summary>
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
        public void Rebind() => state = null;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float pitch = 1;
        /// <summary>What was played last, at what volume, and how many times anything was played.</summary>
        public string played { get; private set; }
        public float playedVolume { get; private set; }
        public int plays { get; private set; }
        /// <summary>
        /// No sound is made in this stub: Play records the object's name and PlayOneShot records
        /// the clip's name, where Unity plays the audio.
        /// </summary>
        public void Play() => Record(name, 1);
        public void PlayOneShot(AudioClip clip, float volumeScale) => Record(clip.name, volumeScale);
        void Record(string what, float vol) { played = what; playedVolume = vol; plays++; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    /// <summary>
    /// Only Escape is defined in this stub, where Unity's KeyCode has a member for every key, so
    /// Enum.Parse rejects other key names.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Set by the host for each frame; the one-frame flags clear at the end of the frame.</summary>
    public static class Input
    {
        static bool held, down, up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;

        /// <summary>
        /// Only button 0 is tracked; other buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>The host holds (true) or lets go of (false) mouse button 0.</summary>
        public static void SetMouseButton(bool pressed)
        {
            down |= pressed && !held;
            up |= !pressed && held;
            held = pressed;
        }
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame() { down = up = false; keysDown.Clear(); }
        internal static void Reset() { EndFrame(); held = false; mousePosition = Vector3.zero; touches = new Touch[0]; }
    }
}
