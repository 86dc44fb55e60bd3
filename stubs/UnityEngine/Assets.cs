// Stand-in for the Unity engine: assets (text from data/, blank art), asset bundles, async loads and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// Any non-empty bytes count as loaded in this stub and the texture keeps its old size.
        /// Unity decodes the PNG or JPG data and resizes the texture to the image.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }
    public enum FontStyle { Normal, Bold }

    public struct CharacterInfo
    {
        public int advance;
    }

    // A blank font: wide (CJK) characters are as wide as the size, others half.
    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = ch >= '\u2E80' ? size : size / 2 };
            return true;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// A shader is made for any name in this stub, so it is never null. Unity returns null when
        /// no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { float v; m_floats.TryGetValue(name, out v); return v; }
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || m_floats.ContainsKey(name); }
        public void CopyPropertiesFromMaterial(Material m)
        {
            color = m.color;
            mainTexture = m.mainTexture;
            foreach (KeyValuePair<string, float> kv in m.m_floats)
            {
                m_floats[kv.Key] = kv.Value;
            }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors = new Color[0];
            colors32 = new Color32[0];
        }
        public void RecalculateBounds() { }
        public void MarkDynamic() { }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : 0f; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        /// <summary>
        /// The request is done as soon as it is made. In Unity a bundle load completes over later
        /// frames, and isDone and progress move along as it does.
        /// </summary>
        internal AssetBundleCreateRequest() { m_done = true; }
        public AssetBundle assetBundle { get { return m_bundle; } }
    }

    // A bundle's assets are found the way Resources finds them (art is blank). A bundle is named
    // after its file; one made from bytes (a bundle file in data/) is named by the text they hold.
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest { m_bundle = CreateFromMemoryImmediate(binary) }; }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle { name = Encoding.UTF8.GetString(binary).Trim() }; }
        public Object mainAsset { get { return EngineHost.LoadAsset(name, null); } }
        public Object Load(string name) { return EngineHost.LoadAsset(name, null); }
        public Object Load(string name, Type type) { return EngineHost.LoadAsset(name, type); }
        public Object[] LoadAllAssets() { return new Object[] { mainAsset }; }
        /// <summary>
        /// This stub does nothing here. Unity frees the bundle, and when the argument is true it
        /// also destroys the objects already loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // Real HTTP (GET, or POST with data), file:// and jar:file:// reads; the result is waited for when first read.
    public class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task m_task;
        byte[] m_bytes = new byte[0];
        string m_error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_task = Task.Run(() => Fetch(postData, headers));
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                if (url.StartsWith("jar:file://"))
                {
                    // The app's archive is the data folder: its assets are the folder's files.
                    string[] p = url.Substring(11).Split(new string[] { "!/assets/" }, 2, StringSplitOptions.None);
                    m_bytes = File.ReadAllBytes(Path.Combine(p[0], p[1]));
                    return;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                HttpResponseMessage resp = await s_client.SendAsync(req);
                m_bytes = await resp.Content.ReadAsByteArrayAsync();
                if (!resp.IsSuccessStatusCode)
                {
                    m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        void Wait() { m_task.Wait(); }
        public string url { get; private set; }
        /// <summary>
        /// Reading isDone blocks the caller until the fetch ends, so a loop that polls it never
        /// sees false. Unity's WWW answers at once and is false while the download runs.
        /// </summary>
        public bool isDone { get { Wait(); return true; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { Wait(); return m_error; } }
        public byte[] bytes { get { Wait(); return m_bytes; } }
        public string text { get { Wait(); return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); } }
        public AssetBundle assetBundle { get { Wait(); return new AssetBundle { name = Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).LocalPath : url) }; } }
        /// <summary>
        /// The texture is blank at 1 by 1 whatever the response holds, unlike Unity, which decodes
        /// the downloaded image into it.
        /// </summary>
        public Texture2D texture { get { Wait(); return new Texture2D(); } }
        public AudioClip audioClip { get { Wait(); return new AudioClip(); } }
        public void Dispose() { }
    }
}
