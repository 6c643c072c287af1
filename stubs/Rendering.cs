/*
 * Stand-in for the Unity engine's renderer side: renderers, materials, meshes, sprites, textures,
 * cameras, lights, text meshes, trails, the animator and the particle system. Nothing is drawn;
 * each keeps the state the scripts set, so a run can show it.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// A new Shader comes back for any name. Unity's Shader.Find returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        /// <summary>The values set by SetColor, SetFloat and SetTexture, by property name.</summary>
        public Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            values = new Dictionary<string, object>(source.values);
        }

        public void SetColor(string property, Color value) { values[property] = value; }
        public void SetFloat(string property, float value) { values[property] = value; }
        public void SetTexture(string property, Texture2D value) { values[property] = value; }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        /// <summary>A blank placeholder: every pixel opaque white.</summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Color GetPixel(int x, int y) => Color.white;
    }

    public class RenderTexture : Object
    {
        /// <summary>The material that the last Graphics.Blit onto this texture drew with.</summary>
        public Material drawnWith;
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat = null)
        {
            if (dest != null) dest.drawnWith = mat;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, textureRect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        bool ownMaterial;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; ownMaterial = false; } }

        /// <summary>On first read this renderer gets its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name. In Unity the copy's name gets "
                // (Instance)" appended.
                if (!ownMaterial) m_Material = m_Material == null ? new Material((Shader)null) : new Material(m_Material);
                ownMaterial = true;
                return m_Material;
            }
            set { m_Material = value; ownMaterial = true; }
        }

        /// <summary>
        /// This gives a zero-size box at the transform position. Unity's Renderer.bounds is the
        /// world-space box around what is drawn.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;

        /// <summary>
        /// The box is centred on the transform position whatever the sprite's pivot, and rotation
        /// is ignored. In Unity the pivot shifts the box and the box encloses the rotated sprite.
        /// For example, a 64 by 32 pixel rect at 32 pixels per unit with scale 1 gives a size of 2
        /// by 1.
        /// </summary>
        public override Bounds bounds => sprite == null ? base.bounds : new Bounds(transform.position, Vector3.Scale(
            new Vector3(sprite.textureRect.width, sprite.textureRect.height) / sprite.pixelsPerUnit, transform.lossyScale));
    }

    public class MeshRenderer : Renderer { }

    public enum MeshTopology { Triangles }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        /// <summary>
        /// The channel argument is ignored, so any channel overwrites uv. Unity keeps the channels
        /// apart, with channel 0 being uv. SetIndices below likewise ignores topology and submesh.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { uv = uvs.ToArray(); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = (int[])indices.Clone(); }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;
        /// <summary>The rendered image and the screen that the post effect draws it onto.</summary>
        public RenderTexture source = new RenderTexture { name = "Rendered" }, screen = new RenderTexture { name = "Screen" };
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Canvas : Behaviour { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class TrailRenderer : Renderer
    {
        public Color endColor = Color.white;

        public void Clear() { }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Keeps the played state; its time runs one per second of game time.</summary>
    public class Animator : Behaviour
    {
        public string state;
        float startTime;

        /// <summary>The default state starts playing when the Animator wakes.</summary>
        internal override void OnWake() { startTime = Time.time; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            startTime = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { normalizedTime = Time.time - startTime };
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public Color startColor, color;
            public float startSize, startLifetime, remainingLifetime;
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
            public float startSizeMultiplier { get => system.startSize; set => system.startSize = value; }
            public float startSpeedMultiplier { get => system.startSpeed; set => system.startSpeed = value; }
            public float startLifetimeMultiplier { get => system.startLifetime; set => system.startLifetime = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        [SerializeField] int maxParticles = 1000;
        [SerializeField] float startSize = 1, startSpeed = 5, startLifetime = 5;
        [SerializeField] bool emitting = true;
        public bool isPlaying;
        public List<Particle> particles = new List<Particle>();

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        /// <summary>
        /// Only the flag is set, and nothing is emitted over time, since particles appear only
        /// through Emit. Unity emits at the emission rate while a system is playing.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Clear() { particles.Clear(); }

        public void Emit(int count)
        {
            // Every particle starts at the transform position, moving straight up at startSpeed,
            // in white. Unity takes position, direction and colour from its shape and main
            // modules. OnFrame then applies no gravity and no size or colour change.
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle
                {
                    position = transform.position,
                    velocity = Vector3.up * startSpeed,
                    startColor = Color.white,
                    color = Color.white,
                    startSize = startSize,
                    startLifetime = startLifetime,
                    remainingLifetime = startLifetime
                });
        }

        public int GetParticles(Particle[] into)
        {
            int n = System.Math.Min(into.Length, particles.Count);
            particles.CopyTo(0, into, 0, n);
            return n;
        }

        public void SetParticles(Particle[] from, int size) { particles = from.Take(size).ToList(); }

        /// <summary>Particles move with game time and go when their remaining lifetime runs out.</summary>
        internal override void OnFrame()
        {
            for (int i = 0; i < particles.Count; i++)
            {
                var p = particles[i];
                p.remainingLifetime -= Time.deltaTime;
                p.position += p.velocity * Time.deltaTime;
                particles[i] = p;
            }
            particles.RemoveAll(p => p.remainingLifetime <= 0);
        }
    }
}
