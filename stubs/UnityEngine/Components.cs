// Stand-in for the Unity engine: built-in components (camera, audio, animation, colliders, renderers).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
    public enum RenderingPath { VertexLit = 0, Forward = 1 }

    public static class LayerMask
    {
        static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name)
        {
            int i = Array.IndexOf(s_layers, name);
            return i >= 0 ? i : name == "ui" ? 5 : -1;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public RenderingPath renderingPath { get; set; } = RenderingPath.Forward;
        /// <summary>
        /// This only moves the origin to the screen centre (at 960 by 640, world (0,0) maps to
        /// (480,320)) and ignores the camera's position, rotation and projection, which Unity
        /// applies. ScreenToWorldPoint undoes the same shift, so the two stay inverse.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
    }

    public class AudioSource : Behaviour
    {
        bool m_playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float time { get; set; }
        /// <summary>
        /// A non-looping clip with a length stays "playing" until Stop or Pause, even past its end.
        /// In Unity, isPlaying turns false when such a clip finishes.
        /// </summary>
        public bool isPlaying { get { return m_playing && clip != null && (loop || clip.length > 0f); } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
        public void PlayOneShot(AudioClip c) { }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
        public WrapMode wrapMode { get; set; }
    }

    // Clips are blank; playing one ends at once unless it loops.
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        string m_playing;
        AnimationClip m_clip;
        // An animation asset (a blank prefab here) holds a blank clip named after it.
        public AnimationClip clip { get { return m_clip ?? (gameObject.m_asset ? m_clip = new AnimationClip { name = gameObject.name } : null); } set { m_clip = value; } }
        public WrapMode wrapMode { get; set; }
        public bool playAutomatically { get; set; } = true;
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!m_states.TryGetValue(name, out s))
                {
                    m_states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                }
                return s;
            }
        }
        public bool isPlaying { get { return m_playing != null && this[m_playing].wrapMode == WrapMode.Loop; } }
        public bool IsPlaying(string name) { return m_playing == name && isPlaying; }
        public bool Play() { return Play(clip != null ? clip.name : "default"); }
        public bool Play(string name) { m_playing = name; return true; }
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        // Clips here last no time, so a queued clip starts at once.
        public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
        public void Stop() { m_playing = null; }
        public void Stop(string name) { if (m_playing == name) m_playing = null; }
        public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
        public void RemoveClip(AnimationClip c)
        {
            foreach (AnimationState s in new List<AnimationState>(m_states.Values))
            {
                if (s.clip == c)
                {
                    m_states.Remove(s.name);
                }
            }
        }
        public void RemoveClip(string name) { m_states.Remove(name); }
        public AnimationClip GetClip(string name) { return this[name].clip; }
        // There is no skeleton to pose here.
        public void Sample() { }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states.Values).GetEnumerator(); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // Ray against the box in the object's own space (slab test).
        public override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float h = size[i] / 2f;
                if (Math.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < -h || o[i] > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            // When the ray starts inside the box, tmin is below 0, so this reports a hit on the
            // exit face. Unity's raycasts do not hit a collider the ray starts inside.
            float t = tmin >= 0f ? tmin : tmax;
            if (tmax < tmin || t < 0f || t > maxDistance || !enabled)
            {
                return false;
            }
            hit.distance = t;
            hit.point = ray.GetPoint(t);
            return true;
        }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
        /// <summary>
        /// In this stub, material and sharedMaterial are one object. In Unity, reading material
        /// gives the renderer its own copy, so later changes to it no longer reach other renderers
        /// that use the shared material.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new Material[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public bool useLightProbes { get; set; }
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool m_playing;
        public bool isPlaying { get { return m_playing; } }
        public bool loop { get; set; }
        public float duration { get; set; }
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; }
        public float startDelay { get; set; }
        public float startLifetime { get; set; }
        /// <summary>
        /// isPlaying stays true after Play until Stop is called, even for a system that does not
        /// loop. Unity stops such a system once its duration and particle lifetimes run out.
        /// </summary>
        public void Play() { m_playing = true; }
        public void Play(bool withChildren) { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Stop(bool withChildren) { m_playing = false; }
        public void Clear() { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
    public enum ReflectionProbeUsage { Off }
}
