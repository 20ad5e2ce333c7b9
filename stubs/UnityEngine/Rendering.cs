// Stand-in for the Unity engine: renderers, meshes, materials, shaders, textures, text assets and cameras.
// Nothing is drawn; these hold the values the game sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal Renderer() { }

        bool isEnabled = true;
        Material mat;

        public bool enabled { get => isEnabled; set { isEnabled = value; Engine.UpdateState(this); } }
        internal override bool IsEnabled => isEnabled;

        // The renderer's own instance: the first get copies an assigned material, as Unity does.
        public Material material
        {
            get
            {
                if (mat == null) mat = new Material("Default-Diffuse");
                else if (mat.owner != this) mat = new Material(mat);
                mat.owner = this;
                return mat;
            }
            set => mat = value;
        }
    }

    public class MeshRenderer : Renderer { internal MeshRenderer() { } }

    public sealed class MeshFilter : Component
    {
        internal MeshFilter() { }

        Mesh meshValue;

        public Mesh mesh
        {
            get
            {
                if (meshValue == null) meshValue = new Mesh();
                else if (meshValue.owner != this) meshValue = meshValue.Copy();
                meshValue.owner = this;
                return meshValue;
            }
            set => meshValue = value;
        }

        internal Mesh sharedMesh => meshValue;
    }

    public sealed class Mesh : Object
    {
        [NonSerialized] internal Component owner;

        public Mesh() { name = ""; }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        /// <summary>
        /// Both do nothing here, while Unity's RecalculateBounds recomputes the mesh's bounding
        /// volume from its vertices and Optimize reorders its data.
        /// </summary>
        public void RecalculateBounds() { }
        public void Optimize() { }

        internal Mesh Copy() => new Mesh
        {
            name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(),
            uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone(),
        };
    }

    public sealed class Material : Object
    {
        [NonSerialized] internal Component owner;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        internal Material(string name) { this.name = name; shader = Shader.Find("Diffuse"); color = Color.white; }

        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            shader = source.shader;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
            foreach (var p in source.scales) scales[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public Color color { get => colors.TryGetValue("_Color", out var c) ? c : Color.white; set => colors["_Color"] = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset
        {
            get => offsets.TryGetValue("_MainTex", out var o) ? o : new Vector2(0, 0);
            set => offsets["_MainTex"] = value;
        }

        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out var t) ? t : null;
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
        public void SetTextureScale(string propertyName, Vector2 scale) => scales[propertyName] = scale;
    }

    public sealed class Shader : Object
    {
        internal Shader() { }

        internal static readonly Dictionary<string, Shader> cache = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name yields a shader here, made and cached on first use, whereas Unity returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!cache.TryGetValue(name, out var s)) cache[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        internal Texture() { }

        internal int w, h;
        public int width => w;
        public int height => h;
    }

    public sealed class Texture2D : Texture { internal Texture2D() { } }

    public sealed class TextAsset : Object
    {
        internal TextAsset() { }

        internal string content;
        internal byte[] data;
        public string text => content;
        public byte[] bytes => data;
    }

    public sealed class Camera : Behaviour
    {
        internal Camera() { }

        internal const float ScreenWidth = 960f, ScreenHeight = 640f;

        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = ScreenWidth / ScreenHeight;

        /// <summary>
        /// Picks the first enabled camera named "Main Camera", while Unity's Camera.main looks for
        /// the tag MainCamera instead of a name.
        /// </summary>
        public static Camera main => allCameras.FirstOrDefault(c => c.name == "Main Camera");
        public static Camera mainCamera => main;

        public static Camera[] allCameras =>
            Engine.cameras.Where(c => c.enableSent && !c.destroyed).ToArray();

        /// <summary>
        /// Uses orthographic math for every camera, while Unity projects through the view frustum
        /// for perspective cameras.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            return t.position
                + t.TransformDirection(Vector3.right) * ((position.x - 0.5f) * 2f * orthographicSize * aspect)
                + t.TransformDirection(Vector3.up) * ((position.y - 0.5f) * 2f * orthographicSize)
                + t.TransformDirection(Vector3.forward) * position.z;
        }

        /// <summary>
        /// The screen is a fixed 960 by 640 here, and the ray starts in the camera's own plane
        /// rather than on its near clip plane as in Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ViewportToWorldPoint(new Vector3(position.x / ScreenWidth, position.y / ScreenHeight, 0)),
                transform.TransformDirection(Vector3.forward));
    }
}
