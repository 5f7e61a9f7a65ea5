// Stand-in for the Unity engine (UnityEngine camera, renderers, textures, sprites, audio, animation components): plain state, nothing drawn or played.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static Camera mainCamera;

        // A camera made on demand, tagged as Unity tags the main camera.
        public static Camera main
        {
            get
            {
                if (!mainCamera)
                {
                    var go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                    mainCamera = go.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }

        /// <summary>
        /// Returns the point unchanged, unlike Unity, which projects a world point to screen pixels
        /// with the camera's view and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public float GetFloat(string name)
        {
            return this.floats.TryGetValue(name, out float v) ? v : 0f;
        }

        public void SetFloat(string name, float value)
        {
            this.floats[name] = value;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class Renderer : Behaviour
    {
        private Material shared;

        public Material sharedMaterial
        {
            get { return this.shared ?? (this.shared = new Material()); }
            set { this.shared = value; }
        }

        /// <summary>
        /// Gives and sets the same object as sharedMaterial, unlike Unity, where reading material
        /// first makes a copy for this renderer alone, so a change here reaches every renderer that
        /// shares it.
        /// </summary>
        public Material material
        {
            get { return this.sharedMaterial; }
            set { this.sharedMaterial = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        private Texture2D() : this(2, 2)
        {
        }

        // A blank texture encodes to the smallest JPEG frame (start and end markers).
        public byte[] EncodeToJPG()
        {
            // Gives the same bytes for any size, unlike Unity, which encodes the texture's pixels.
            return new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { rect = rect, name = texture?.name };
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying then stays true until Pause or Stop, unlike Unity, where it turns false by
        /// itself once a clip that does not loop has finished.
        /// </summary>
        public void Play()
        {
            this.isPlaying = this.clip != null;
        }

        public void Pause()
        {
            this.isPlaying = false;
        }

        public void Stop()
        {
            this.isPlaying = false;
        }
    }

    public sealed class Animator : Behaviour
    {
        public void Play(string stateName)
        {
        }

        public void SetTrigger(string name)
        {
        }
    }

    public sealed class Animation : Behaviour
    {
        public bool Play()
        {
            return true;
        }

        /// <summary>
        /// Always returns true, unlike Unity, which returns false when the clip cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            return true;
        }

        public void Stop()
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }

    public sealed class BoxCollider : Behaviour
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }
}
