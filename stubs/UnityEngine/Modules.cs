// Stand-in for Unity's scene manager, camera, textures, animator, audio and renderer: plain
// working versions. The renderer draws nothing, so captured pictures are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "";
        static string next;

        /// <summary>Builders for names not registered (the program's other scenes), or null.</summary>
        public static Func<string, Action> Fallback;

        public static void Register(string name, Action builder) { builders[name] = builder; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { next = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { next = sceneName; return new AsyncOperation(); }

        /// <summary>Builds a scene now: every object not kept by DontDestroyOnLoad goes first.</summary>
        public static void Load(string sceneName)
        {
            Action builder;
            if (!builders.TryGetValue(sceneName, out builder) && (Fallback == null || (builder = Fallback(sceneName)) == null))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.UnloadScene();
            active = sceneName;
            Console.WriteLine("[Scene] " + sceneName);
            Engine.Build(builder);
        }

        internal static void EndFrame()
        {
            if (next == null) return;
            var name = next;
            next = null;
            Load(name);
        }
    }
}

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Always makes a new texture and pools nothing, and ReleaseTemporary does nothing, unlike
        /// Unity's pool of temporary textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture { width = width, height = height };
        }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Texture2D : Texture
    {
        readonly bool alpha;
        byte[] pixels;
        /// <summary>
        /// mipChain is ignored, and every format but RGBA32 is stored as three bytes per pixel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            alpha = textureFormat == TextureFormat.RGBA32;
            pixels = new byte[width * height * (alpha ? 4 : 3)];
        }
        /// <summary>Reads the active render target; the stand-in renderer draws nothing, so the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Does nothing, unlike Unity's upload to the GPU; the pixel array is already what
        /// EncodeToPNG and EncodeToJPG write.
        /// </summary>
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }
        public byte[] EncodeToJPG()
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(pixels, width, height, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, 75);
                return stream.ToArray();
            }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The enabled camera first made, as Unity's camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.Objects.SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.isActiveAndEnabled); }
        }
        public bool orthographic { get; set; } = true;
        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize { get; set; } = 1f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }
        public void Render() { }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3((rect.x + position.x * rect.width) * Screen.width, (rect.y + position.y * rect.height) * Screen.height, position.z);
        }
        /// <summary>
        /// Always uses orthographic math and ignores rotation, even when orthographic is false,
        /// where Unity would use the perspective projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var vx = (position.x / Screen.width - rect.x) / rect.width - 0.5f;
            var vy = (position.y / Screen.height - rect.y) / rect.height - 0.5f;
            return transform.position + new Vector3(vx * 2 * orthographicSize * aspect, vy * 2 * orthographicSize, position.z);
        }
        /// <summary>
        /// The result's z is always 0, whereas Unity gives the distance from the camera in world
        /// units.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - transform.position;
            var vx = d.x / (2 * orthographicSize * aspect) + 0.5f;
            var vy = d.y / (2 * orthographicSize) + 0.5f;
            return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, 0);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger set (the stand-in plays no animation).</summary>
        public string LastTrigger { get; private set; }
        public void SetTrigger(string name) { LastTrigger = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>How many times it was played (the stand-in makes no sound).</summary>
        public int PlayCount { get; private set; }
        public void Play()
        {
            isPlaying = true;
            PlayCount++;
            var count = PlayCount;
            // A sound that does not loop ends a moment later.
            if (!loop) Engine.Later(() => { if (PlayCount == count) isPlaying = false; }, 30);
        }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}
