// Stands in for Unity's renderers, materials, shaders and textures: they hold what the scripts set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_material;
        public Material[] materials = new Material[0];

        public Material material
        {
            // Returns the shared material itself, unlike Unity, which copies a renderer's material
            // the first time it is read and keeps that copy for the renderer.
            get { return m_material ?? (materials.Length > 0 ? materials[0] : null); }
            set { m_material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Always makes a new shader with the given name, while Unity returns null for a name
            // it cannot find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            foreach (var t in source.m_textures)
                m_textures[t.Key] = t.Value;
            foreach (var s in source.m_scales)
                m_scales[s.Key] = s.Value;
            foreach (var o in source.m_offsets)
                m_offsets[o.Key] = o.Value;
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Texture GetTexture(string propertyName)
        {
            return m_textures.TryGetValue(propertyName, out Texture t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_textures[propertyName] = texture;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            return m_scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1f, 1f);
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            m_scales[propertyName] = scale;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            return m_offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_offsets[propertyName] = offset;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        /// <summary>
        /// Reads nothing, unlike Unity, which copies the active render target's pixels.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }
}
