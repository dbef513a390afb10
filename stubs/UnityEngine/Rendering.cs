// Stand-in for Unity's rendering side. Nothing is drawn: renderers, materials, cameras, canvases and
// textures keep the values the scripts set and answer them back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader { get; set; }
        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetFloat(string n, float v) => floats[n] = v;
        public Color GetColor(string n) => colors.TryGetValue(n, out var v) ? v : Color.white;
        public void SetColor(string n, Color v) => colors[n] = v;
    }

    public class Sprite : Object { }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] data = new byte[0];
        public Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        public void LoadRawTextureData(byte[] raw) => data = (byte[])raw.Clone();
        /// <summary>
        /// Does nothing in this stub, so the texture's bytes are left unchanged; Unity copies
        /// pixels from the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Returns the stored raw bytes unencoded, an empty array unless LoadRawTextureData was
        /// called; Unity returns PNG-encoded image data.
        /// </summary>
        public byte[] EncodeToPNG() => data;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Gives a blank texture of screen size, where Unity captures the rendered screen.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_Material;
        public Material material { get => m_Material ?? (m_Material = new Material(Shader.Find("Sprites/Default"))); set => m_Material = value; }
        /// <summary>
        /// Reads and writes the same material as material; in Unity, reading material makes a
        /// per-renderer copy and sharedMaterial stays the shared one.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
        public int sortingOrder;
        /// <summary>
        /// A unit box scaled by lossyScale at the position, not the extents of the drawn sprite as
        /// in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(Vector3.one, Abs(transform.lossyScale)));
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera")) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; } return null; } }
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public void Render() { }
        float PixelsPerUnit => Screen.height / (2 * orthographicSize);
        /// <summary>
        /// Treats the camera as orthographic and ignores its rotation and rect, unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3((p.x - transform.position.x) * PixelsPerUnit + Screen.width / 2f, (p.y - transform.position.y) * PixelsPerUnit + Screen.height / 2f, p.z - transform.position.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + transform.position.x, (p.y - Screen.height / 2f) / PixelsPerUnit + transform.position.y, p.z + transform.position.z);
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f) - (Vector2)rect.position;
            return true;
        }
    }
}
