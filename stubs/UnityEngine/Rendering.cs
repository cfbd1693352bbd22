// Stand-in for the Unity engine: cameras with their screen maths, renderers, sprites, materials,
// animators and audio. Nothing is drawn or heard; each keeps the state the game's scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn or laid out here. Unity's Camera.aspect can also be set, but here it is
    /// always worked out from the Screen size.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;

        public static Camera main => Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.CompareTag("MainCamera")).OrderByDescending(c => c.depth).FirstOrDefault();
        public float aspect => Screen.width / (float)Screen.height;

        // Half the view's height and width at a distance along the view.
        Vector2 HalfView(float distance)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(h * aspect, h);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector2 half = HalfView(p.z);
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * half.x, (p.y / Screen.height * 2f - 1f) * half.y, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            Vector2 half = HalfView(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            // For a perspective camera, this ray starts at the camera's position. Unity starts it
            // on the near clip plane instead. The direction is the same in both.
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);
        }

        // The six planes of the view, each facing inwards.
        internal Plane[] FrustumPlanes()
        {
            Quaternion r = transform.rotation; Vector3 p = transform.position, f = transform.forward;
            var planes = new List<Plane>();
            if (orthographic)
            {
                Vector2 h = HalfView(0);
                planes.Add(new Plane(r * Vector3.right, p - r * Vector3.right * h.x));
                planes.Add(new Plane(r * Vector3.left, p + r * Vector3.right * h.x));
                planes.Add(new Plane(r * Vector3.up, p - r * Vector3.up * h.y));
                planes.Add(new Plane(r * Vector3.down, p + r * Vector3.up * h.y));
            }
            else
            {
                float v = fieldOfView * 0.5f * Mathf.Deg2Rad, hz = Mathf.Atan(Mathf.Tan(v) * aspect);
                planes.Add(new Plane(r * new Vector3(Mathf.Cos(hz), 0, Mathf.Sin(hz)), p));
                planes.Add(new Plane(r * new Vector3(-Mathf.Cos(hz), 0, Mathf.Sin(hz)), p));
                planes.Add(new Plane(r * new Vector3(0, Mathf.Cos(v), Mathf.Sin(v)), p));
                planes.Add(new Plane(r * new Vector3(0, -Mathf.Cos(v), Mathf.Sin(v)), p));
            }
            planes.Add(new Plane(f, p + f * nearClipPlane));
            planes.Add(new Plane(-f, p + f * farClipPlane));
            return planes.ToArray();
        }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera) => camera.FrustumPlanes();
        public static bool TestPlanesAABB(Plane[] planes, Bounds b)
        {
            foreach (var pl in planes)
            {
                var far = new Vector3(pl.normal.x >= 0 ? b.max.x : b.min.x, pl.normal.y >= 0 ? b.max.y : b.min.y, pl.normal.z >= 0 ? b.max.z : b.min.z);
                if (pl.GetDistanceToPoint(far) < 0) return false;
            }
            return true;
        }
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 p) => points[index] = p;
    }

    public enum TextAnchor { UpperLeft }

    public class TextMesh : Component
    {
        public string text = "";
    }

    // There are no clips to play: Play changes nothing.
    public class Animator : Behaviour
    {
        public void Play(int stateHash) { }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    // Keeps its playing, paused and muted state; the clip's time runs with the frames.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float pitch = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float startedAt = -1f, pausedAt = -1f;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => clip != null && startedAt >= 0 && pausedAt < 0 && (loop || Time.time - startedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
        public void Play() { startedAt = Time.time; pausedAt = -1f; }
        public void Stop() { startedAt = -1f; pausedAt = -1f; }
        public void Pause() { if (startedAt >= 0 && pausedAt < 0) pausedAt = Time.time; }
        /// <summary>
        /// The volumeScale argument is ignored and only the clip is recorded. Unity plays the
        /// one-shot at that volume.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) oneShots.Add(c); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; internal set; } }

    // A mixer asset's file names its groups, one path a line, such as "Master/SFX_Sub/SFX".
    public class AudioMixer : Object
    {
        readonly AudioMixerGroup[] groups;
        readonly string[] paths;
        public AudioMixer(string[] groupPaths)
        {
            paths = groupPaths.Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
            groups = paths.Select(p => new AudioMixerGroup { name = p.Split('/').Last(), audioMixer = this }).ToArray();
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            groups.Where((g, i) => paths[i].Contains(subPath)).ToArray();
    }
}
