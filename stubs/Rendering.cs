// Stand-in for the Unity engine's rendering types (renderers, materials, meshes, particles, camera, GL, Gizmos): values are kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;

        // Like Unity: the first read makes this renderer's own copy; a copy made for another renderer (a clone) is not reused.
        public Material material
        {
            get
            {
                if (instance == null || instance.owner != this)
                {
                    Material source = instance;
                    instance = source != null ? new Material(source) { name = source.name + " (Instance)" } : new Material { name = gameObject.name };
                    instance.owner = this;
                }
                return instance;
            }
            set { instance = value; if (value != null) value.owner = this; }
        }

        public Material[] materials { get { return new[] { material }; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        internal Renderer owner;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }


        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts;

        // A new mesh is the unit cube: 8 corners at +-0.5.
        public Mesh()
        {
            // Unlike Unity, where a new Mesh has no vertices, this stub starts every mesh with the
            // eight cube corners, so its bounds come out as a unit box centred on the origin.
            List<Vector3> corners = new List<Vector3>();
            for (int i = 0; i < 8; i++) corners.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            vertices = corners.ToArray();
        }

        public Bounds bounds { get; set; }

        // Setting the vertices recalculates the bounds, as in Unity.
        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        void RecalculateBounds()
        {
            Bounds b = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
        /// <summary>
        /// Unlike Unity, where sharedMesh stays null until a mesh is assigned and mesh returns an
        /// instantiated copy of the shared one, here both return the same object, and reading
        /// either creates a cube mesh when none is set.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } }
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;
        float started;

        public bool loop { get; set; }
        public float duration { get; set; } = 1f;
        public float playbackSpeed { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;

        // A non-looping system plays for its duration (scaled by the playback speed).
        public bool isPlaying { get { return playing && (loop || (Time.time - started) * playbackSpeed < duration); } }

        public void Play(bool withChildren = true)
        {
            if (!isPlaying) Loop.Print("particles: " + gameObject.name + " play at " + transform.position);
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (!p.isPlaying) p.started = Time.time;
                p.playing = true;
            }
        }


        ParticleSystem[] Systems(bool withChildren) { return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
    }

    public sealed class Camera : Behaviour
    {
        Matrix4x4? projection;

        // Unset, it is the perspective of a 60 degree field of view at a 16:9 aspect, near 0.3, far 1000.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projection.HasValue) return projection.Value;
                float f = 1f / Mathf.Tan(60f * Mathf.Deg2Rad * 0.5f), near = 0.3f, far = 1000f;
                return new Matrix4x4 { m00 = f * 9f / 16f, m11 = f, m22 = -(far + near) / (far - near), m23 = -2f * far * near / (far - near), m32 = -1f };
            }
            set { projection = value; }
        }

        public void ResetProjectionMatrix() { projection = null; }

        // The view matrix always follows the transform here, so there is nothing to reset.
        public void ResetWorldToCameraMatrix() { }
    }

    public static class GL
    {
        public static bool invertCulling;
        public static void SetRevertBackfacing(bool revertBackFaces) { invertCulling = revertBackFaces; }
    }

    // Gizmos are editor drawings; this stand-in draws nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
