// Stand-in for UnityEngine's rendering types (Camera, Renderer and kin, Mesh, Material, Shader, Texture, Font, RenderSettings, StaticBatchingUtility): they keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0, 0, 1, 1);

        public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        public float pixelWidth => rect.width * Screen.width;
        public float pixelHeight => rect.height * Screen.height;
        /// <summary>
        /// Setting aspect does nothing, so it is always worked out from the pixel size. In Unity,
        /// setting it overrides the ratio until ResetAspect.
        /// </summary>
        public float aspect { get => pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; set { } }

        // The enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (var o in Engine.FindObjects(typeof(Camera), true))
                    if (o is Camera c && c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera mainCamera => main;
        /// <summary>
        /// Unity's current is the camera rendering at that moment, and null outside rendering. This
        /// stub gives main instead.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => Array.ConvertAll(Engine.FindObjects(typeof(Camera), true).FindAll(o => ((Camera)o).enabled).ToArray(), o => (Camera)o);

        public Matrix4x4 worldToCameraMatrix
        {
            get { var m = Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; return m; }
        }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
            // Assignments are dropped, so the matrix always comes from the fields above. Unity
            // keeps a custom projection until it is reset.
            set { }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint(p);
            Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float zc = v.z;
            // Point at distance v.z in front of the camera.
            Vector3 ndcNear = new Vector3(v.x * 2f - 1f, v.y * 2f - 1f, -1f), ndcFar = new Vector3(v.x * 2f - 1f, v.y * 2f - 1f, 1f);
            Vector3 a = inv.MultiplyPoint(ndcNear), b = inv.MultiplyPoint(ndcFar);
            Vector3 dir = (b - a).normalized;
            float along = Vector3.Dot(transform.position + transform.forward * zc - a, transform.forward) / Mathf.Max(1e-6f, Vector3.Dot(dir, transform.forward));
            return a + dir * along;
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v) { Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f)); return new Ray(a, b - a); }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    public class Renderer : Component
    {
        Material[] mMaterials = new Material[0];
        public bool enabled = true;
        public int lightmapIndex = -1;
        /// <summary>
        /// A zero-size box at the position. Unity's renderer bounds enclose the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material material
        {
            get
            {
                if (mMaterials.Length == 0) return null;
                if (!mMaterials[0].instanced) { mMaterials[0] = new Material(mMaterials[0]) { instanced = true, name = mMaterials[0].name + " (Instance)" }; }
                return mMaterials[0];
            }
            set => sharedMaterial = value;
        }
        public Material sharedMaterial
        {
            get => mMaterials.Length > 0 ? mMaterials[0] : null;
            set { if (mMaterials.Length == 0) mMaterials = new Material[1]; mMaterials[0] = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mMaterials.Length; i++) if (mMaterials[i] != null && !mMaterials[i].instanced) mMaterials[i] = new Material(mMaterials[i]) { instanced = true }; return (Material[])mMaterials.Clone(); }
            set => mMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Bounds localBounds;
    }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself and creates one only when none is set. Unity copies a
        /// shared mesh into an instance owned by this filter.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        int[][] subMeshes = new int[1][] { new int[0] };
        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; tangents = new Vector4[0]; }
        public void SetColors(List<Color> c) => colors = c.ToArray();
        public void SetColors(List<Color32> c) => colors32 = c.ToArray();
    }

    public class Shader : Object
    {
        // Every shader exists here: Find gives a blank shader of that name.
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Unity gives null for a name it has no shader for; this creates one on the first request
        /// instead.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out var s) || !s) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        internal bool instanced;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }
        public Material(string contents) { name = "Material"; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string key, T def) => props.TryGetValue(key, out var v) && v is T t ? t : def;
        public void SetColor(string name, Color c) => props[name] = c;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float v) => props[name] = v;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int v) => props[name] = (float)v;
        public int GetInt(string name) => (int)Get(name, 0f);
        public void SetTexture(string name, Texture t) => props[name] = t;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 o) => props[name + "_ST.offset"] = o;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 s) => props[name + "_ST.scale"] = s;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format = TextureFormat.RGBA32;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color32[Math.Max(0, width * height)];
        }
        internal Texture2D() : this(1, 1) { }

        public void SetPixels(Color[] colors) { for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i]; }
        public void Apply() { }
        // Images are not decoded: the texture keeps its size.
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public class Font : Object
    {
        public Material material;
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float fogStartDistance, fogEndDistance = 300f;
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Both overloads do nothing. Unity merges the meshes under the root into static batches.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot) { }
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

}
