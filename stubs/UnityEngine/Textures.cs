// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// Textures, materials, shaders and meshes that hold no pixels and draw nothing: a texture knows
// its size and settings only. Texture2D.GetPixels gives a blank (all zero) array of width*height
// and SetPixels checks the length and keeps nothing. Graphics.DrawMeshNow draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        private readonly int texWidth;
        private readonly int texHeight;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;

        internal Texture(int width, int height)
        {
            this.texWidth = width;
            this.texHeight = height;
        }

        public int width
        {
            get { return this.texWidth; }
        }

        public int height
        {
            get { return this.texHeight; }
        }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>A blank texture; both sides must be at least 1.</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
            : base(width, height)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture2D size must be positive: " + width + "x" + height);
        }

        /// <summary>A texture read from a file: its size only (see WWW.texture).</summary>
        internal Texture2D(int width, int height, string name)
            : base(width, height)
        {
            this.name = name;
        }

        public Color[] GetPixels()
        {
            return new Color[this.width * this.height];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != this.width * this.height)
                throw new ArgumentException("SetPixels needs width*height colours");
        }

        public void Apply()
        {
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIDs = new Dictionary<string, int>();

        /// <summary>A number that stands for the property name; the same name gives the same number.</summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!propertyIDs.TryGetValue(name, out id))
            {
                id = propertyIDs.Count + 1;
                propertyIDs[name] = id;
            }
            return id;
        }
    }

    public sealed class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;

        /// <summary>Nothing is drawn, so the shader is not kept.</summary>
        public Material(Shader shader)
        {
        }

        /// <summary>Nothing to set up for drawing; always succeeds.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public sealed class MaterialPropertyBlock
    {
    }

    /// <summary>Geometry kept as given: corners, texture coordinates and triangle corner indices.</summary>
    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
        }
    }
}
