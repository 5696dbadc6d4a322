// Stand-in for the Unity engine's rendering, sound and physics components. They hold their values
// and draw, play or simulate nothing: the stand-in has no renderer, no sound and no physics; an
// AudioSource keeps what it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture2D mainTexture;
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            name = source.name;
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }
    }

    /// <summary>
    /// A sprite cut from a texture: its rect in pixels and its size in the world at pixelsPerUnit.
    /// </summary>
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect textureRect;
        public Vector2 textureRectOffset;
        public float pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // pivot is ignored and bounds stays centred on zero; in the engine the pivot, relative
            // to rect, shifts the bounds, so (0, 0) centres them at half the size.
            return new Sprite { texture = texture, textureRect = rect, pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(textureRect.width / pixelsPerUnit, textureRect.height / pixelsPerUnit, 0)); }
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        private bool materialInstanced;

        /// <summary>
        /// The first read gives the renderer its own copy of the shared material, as the engine does.
        /// </summary>
        public Material material
        {
            get
            {
                if (!materialInstanced)
                {
                    // The copy keeps the shared material's name; the engine's copy adds "
                    // (Instance)" to it.
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    materialInstanced = true;
                }
                return sharedMaterial;
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite != null ? sprite.bounds.size : Vector3.zero;
                // Only scale enters the size, not rotation; the engine's world bounds grow to hold
                // a rotated sprite.
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public bool castShadows = true;
        public bool receiveShadows = true;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Writing into vertices[i] changes the mesh here; the engine's getters return copies,
        /// which must be assigned back.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 min = vertices[0];
            Vector3 max = vertices[0];
            foreach (Vector3 v in vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) / 2f, max - min);
        }

        /// <summary>
        /// A flat mesh in the xy plane faces -z when its triangles run clockwise.
        /// </summary>
        public void RecalculateNormals()
        {
            // Every vertex gets -z whatever the triangles; the engine works normals out from the
            // triangles, so meshes not flat in the xy plane get other normals there.
            normals = new Vector3[vertices.Length];
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = new Vector3(0, 0, -1);
            }
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Whether the point lies in the box, seen along the camera's view (z is left out).
        /// </summary>
        internal bool Contains(Vector3 worldPoint)
        {
            Vector3 local = transform.InverseTransformPoint(worldPoint) - center;
            return Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2;
        }
    }

    public class Collider2D : Component
    {
    }

    /// <summary>
    /// Added to an object with a sprite, its outline is the sprite's rectangle.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2[] outline;

        public Vector2[] points
        {
            get
            {
                SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                if (outline == null && sprite != null && sprite.sprite != null)
                {
                    Vector3 half = sprite.sprite.bounds.size / 2f;
                    outline = new[] { new Vector2(-half.x, -half.y), new Vector2(half.x, -half.y), new Vector2(half.x, half.y), new Vector2(-half.x, half.y) };
                }
                return outline ?? new Vector2[0];
            }
            set { outline = value; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool isPlaying;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played.Add(clip);
        }
    }
}
