// Stand-in for Unity's built-in components: camera, light, renderers, audio, animation, colliders
// and physics. They keep the values the scripts set; nothing is drawn and no sound is heard.
// Written from what src/ calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        public static Camera main => Engine.MainCamera();
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        float Focal => Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        // Screen depth z counts from the near plane, so a screen point at depth 0 lies on it, where
        // ScreenPointToRay starts its ray; the three conversions are exact inverses.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Unity measures screen z from the camera itself, not from the near plane, in this
            // method and in WorldToScreenPoint, so depths here differ from Unity's by
            // nearClipPlane.
            float d = p.z + nearClipPlane, f = Focal;
            var local = new Vector3((p.x - Screen.width / 2f) / f * d, (p.y - Screen.height / 2f) / f * d, d);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = Focal;
            return new Vector3(Screen.width / 2f + f * local.x / local.z, Screen.height / 2f + f * local.y / local.z, local.z - nearClipPlane);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float f = Focal;
            var dir = new Vector3((p.x - Screen.width / 2f) / f, (p.y - Screen.height / 2f) / f, 1);
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.rotation * dir);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Material() { }
        internal Material(Material m)
        {
            colors = new Dictionary<string, Color>(m.colors);
            floats = new Dictionary<string, float>(m.floats);
        }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : default;
        public void SetColor(string property, Color color) => colors[property] = color;
        public void SetFloat(string property, float value) => floats[property] = value;
        public override string ToString() => string.Join(" ", colors.Select(c => $"{c.Key}={c.Value}").Concat(floats.Select(f => $"{f.Key}={f.Value:F2}")));
    }

    public class Renderer : Behaviour
    {
        Material mat;
        /// <summary>
        /// The first access gives an empty material, so GetColor returns a default colour until
        /// SetColor; Unity's gives a copy of the shared material with its values.
        /// </summary>
        public Material material => mat ??= new Material();
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        internal Texture(string name) { this.name = name; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true;
        [NonSerialized] bool playing;

        // The placeholder clips are blank, so only a looping source keeps playing.
        public bool isPlaying => playing && loop;

        public void Play()
        {
            playing = true;
            Engine.Print("[sound] " + (clip ? clip.name : "(no clip)"));
        }

        public void Stop() => playing = false;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1, time, length;
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
    }

    public class Animation : Behaviour
    {
        internal List<AnimationState> states = new List<AnimationState>();
        public string playing;

        internal void AddClip(string name, float length) => states.Add(new AnimationState { name = name, length = length });
        /// <summary>
        /// A missing name throws from First here; Unity's indexer gives null.
        /// </summary>
        public AnimationState this[string name] => states.First(s => s.name == name);
        public bool Play(string name)
        {
            // Any name is accepted and true is always returned; Unity's Play returns false when
            // there is no clip to play.
            playing = name;
            return true;
        }
        public void Stop() => playing = null;
    }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        internal abstract (Vector3 min, Vector3 max) Bounds();
        internal abstract bool Raycast(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // World bounds of the box through its object's position, rotation and scale.
        internal override (Vector3 min, Vector3 max) Bounds()
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 w = transform.TransformPoint(center + Vector3.Scale(corner, size));
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
            return (min, max);
        }

        // Slab test in the box's own space; the distance is measured in the world.
        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return false;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < Math.Max(tmin, 0)) return false;
            // A ray starting inside the box hits at distance 0 here; Unity's raycasts skip
            // colliders that contain the origin.
            distance = Math.Max(tmin, 0);
            return true;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        /// <summary>
        /// ~0 takes every layer, unlike Unity's default mask, which leaves out Ignore Raycast.
        /// </summary>
        public static bool Raycast(Ray ray) => Raycast(ray, out _, Mathf.Infinity, ~0);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, ~0);

        // The nearest enabled collider on an active object within the distance and layer mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Engine.Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out float d) || d > best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
            }
            return hitInfo.collider;
        }
    }
}
