// Stand-in for the engine's assets and renderers: textures, sprites, audio, cameras, animators, Resources, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's asset and rendering classes in plain memory: textures keep a pixel
    /// array that nothing draws, audio and animation run on Time.time and coroutines, Resources
    /// reads files under a Resources folder beside the build, and WWW makes real requests with
    /// HttpClient.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
    }

    // Holds its pixels; nothing is drawn.
    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>
        /// Out-of-range coordinates always clamp here; Unity clamps or repeats them according to
        /// the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                m_Pixels[y * width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            m_Pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Unity uploads the pixels to the graphics card here; this stub keeps them only in the
        /// array, so Apply has nothing to do.
        /// </summary>
        public void Apply()
        {
        }

        public bool Resize(int w, int h)
        {
            width = w;
            height = h;
            m_Pixels = new Color[w * h];
            return true;
        }

        // The screen shows nothing, so what is read from it is blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Unity decodes the image into the pixels; this stub takes only a PNG's width and height
        /// from its header and leaves every pixel at the default Color.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!PngSize(data, out w, out h))
                return false;
            Resize(w, h);
            return true;
        }

        static bool PngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G')
            {
                // Not a PNG: keep a small picture of the right kind for JPEG and the like.
                if (d == null || d.Length == 0)
                    return false;
                w = h = 8;
                return true;
            }
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(width, height, m_Pixels);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader it cannot find; this stub always returns a new one with
        /// the given name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Color color = Color.white;
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            color = source.color;
            shader = source.shader;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float v;
            return m_Floats.TryGetValue(propertyName, out v) ? v : 0f;
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(text); }
        }
    }

    // A clip keeps its name and length; nothing is heard.
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        [NonSerialized]
        float m_EndTime;

        public bool isPlaying
        {
            get { return m_EndTime > Time.time && enabled; }
        }

        public void Play()
        {
            m_EndTime = clip == null ? 0f : (loop || clip.length <= 0f ? float.MaxValue : Time.time + clip.length);
        }

        public void Stop()
        {
            m_EndTime = 0f;
        }

        public void Pause()
        {
            m_EndTime = 0f;
        }

        public void PlayOneShot(AudioClip c)
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material;
        public Material sharedMaterial;

        /// <summary>
        /// Unity gives the bounds of what is drawn; this stub uses the transform's position as the
        /// centre and its lossyScale as the size.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        // An orthographic view centred on the camera, orthographicSize world units to the top edge.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // The orthographic and fieldOfView fields are not read, so a perspective camera maps
            // points as an orthographic one would, unlike Unity.
            Vector3 c = transform.position;
            float unit = Screen.height / (2f * orthographicSize);
            return new Vector3((p.x - c.x) * unit + Screen.width / 2f, (p.y - c.y) * unit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float unit = Screen.height / (2f * orthographicSize);
            return new Vector3((p.x - Screen.width / 2f) / unit + c.x, (p.y - Screen.height / 2f) / unit + c.y, p.z + c.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public RenderMode renderMode;
        public int sortingOrder;
        public bool overrideSorting;
        public float planeDistance = 100f;
        public string sortingLayerName = "Default";
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>
        /// Unity projects the point onto the rectangle's plane through cam and may return false;
        /// this stub ignores cam and the rectangle's rotation, scale and pivot, and always returns
        /// true.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public bool IsName(string name)
        {
            return m_Name == name;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    // Plays a state by name for its length, feeding its behaviours enter, update and exit; a trigger plays the state of that name.
    public sealed class Animator : Behaviour
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public float stateLength = 0.3f;
        public float speed = 1f;

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in behaviours)
                if (b is T)
                    return (T)b;
            return null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> list = new List<T>();
            foreach (StateMachineBehaviour b in behaviours)
                if (b is T)
                    list.Add((T)b);
            return list.ToArray();
        }

        public void SetTrigger(string name)
        {
            Play(name);
        }

        public void ResetTrigger(string name)
        {
        }

        /// <summary>
        /// SetBool, SetFloat and SetInteger drop their values; in Unity they set parameters that
        /// drive transitions.
        /// </summary>
        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetInteger(string name, int value)
        {
        }

        public void Rebind()
        {
        }

        public void Play(string stateName)
        {
            AnimatorStateInfo info = new AnimatorStateInfo { m_Name = stateName };
            foreach (StateMachineBehaviour b in behaviours.ToArray())
                b.OnStateEnter(this, info, 0);
            if (gameObject.activeInHierarchy)
                AnimatorRunner.Run(this, info);
        }

        internal void Advance(ref AnimatorStateInfo info, float dt)
        {
            info.m_NormalizedTime += dt * speed / stateLength;
            foreach (StateMachineBehaviour b in behaviours.ToArray())
                b.OnStateUpdate(this, info, 0);
            if (info.m_NormalizedTime > 1f)
                foreach (StateMachineBehaviour b in behaviours.ToArray())
                    b.OnStateExit(this, info, 0);
        }
    }

    sealed class AnimatorRunner : MonoBehaviour
    {
        internal static void Run(Animator animator, AnimatorStateInfo info)
        {
            AnimatorRunner r = animator.gameObject.GetComponent<AnimatorRunner>();
            if (r == null)
                r = animator.gameObject.AddComponent<AnimatorRunner>();
            r.StopAllCoroutines();
            r.StartCoroutine(r.Playing(animator, info));
        }

        System.Collections.IEnumerator Playing(Animator animator, AnimatorStateInfo info)
        {
            while (info.m_NormalizedTime <= 1f)
            {
                yield return null;
                if (animator.enabled)
                    animator.Advance(ref info, Time.deltaTime);
            }
        }
    }

    // Reads what lies under Resources/ beside the build: text files, and blank placeholders for missing art.
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (systemTypeInstance == typeof(GameObject) || (file != null && file.EndsWith(".prefab.json")))
                return file == null ? null : Prefab.Load(file, path);
            if (systemTypeInstance == typeof(Sprite))
                return Sprite.Create(Placeholder(path), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture))
                return Placeholder(path);
            // Unity returns null when no asset is at the path; here a sprite, texture or audio
            // clip is made even without a file, and the clip's length stays 0.
            if (systemTypeInstance == typeof(AudioClip))
            {
                AudioClip clip = new AudioClip();
                clip.name = Path.GetFileName(path);
                return clip;
            }
            if (file == null)
                return null;
            TextAsset text = new TextAsset(File.ReadAllText(file));
            text.name = Path.GetFileName(path);
            return text;
        }

        static Texture2D Placeholder(string path)
        {
            Texture2D t = new Texture2D(4, 4);
            t.name = Path.GetFileName(path);
            return t;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            string name = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileName(f).Substring(name.Length).IndexOf('.', 1) < 0 || f.EndsWith(".prefab.json"))
                    return f;
            return File.Exists(full) ? full : null;
        }

        /// <summary>
        /// Completes at once; Unity unloads in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }

    public sealed class WWWForm
    {
        internal Dictionary<string, string> m_Fields = new Dictionary<string, string>();
        internal Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>();

        /// <summary>
        /// Unity keeps each added field, duplicates included; here a second field of the same name
        /// replaces the first.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            m_Fields[fieldName] = value;
        }

        public void AddField(string fieldName, int i)
        {
            m_Fields[fieldName] = i.ToString();
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            m_Files[fieldName + "\n" + fileName] = contents;
        }

        /// <summary>
        /// Holds only the text fields in URL encoding; files added by AddBinaryData are left out,
        /// whereas Unity's data carries them as multipart.
        /// </summary>
        public byte[] data
        {
            get
            {
                List<string> parts = new List<string>();
                foreach (KeyValuePair<string, string> p in m_Fields)
                    parts.Add(Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value));
                return System.Text.Encoding.UTF8.GetBytes(string.Join("&", parts.ToArray()));
            }
        }
    }

    // Real HTTP through HttpClient; file:// reads the file.
    public class WWW : IDisposable
    {
        static HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        // As a hosts file on the phone: a "host:port" the code names, reached at another; the start sets it.
        public static readonly Dictionary<string, string> addresses = new Dictionary<string, string>();

        Task m_Task;
        byte[] m_Bytes = new byte[0];

        public string url { get; private set; }
        public string error { get; private set; }

        public WWW(string url) : this(null, url, null)
        {
        }

        public WWW(string url, WWWForm form) : this(form, url, form.data)
        {
        }

        public WWW(string url, byte[] postData) : this(null, url, postData)
        {
        }

        /// <summary>
        /// The headers are ignored here; Unity sends them with the request.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(null, url, postData)
        {
        }

        WWW(WWWForm form, string url, byte[] postData)
        {
            this.url = url;
            m_Task = Fetch(Reach(url), postData, form);
        }

        static string Reach(string url)
        {
            foreach (KeyValuePair<string, string> a in addresses)
                if (url.Contains("://" + a.Key + "/"))
                    return url.Replace("://" + a.Key + "/", "://" + a.Value + "/");
            return url;
        }

        async Task Fetch(string url, byte[] postData, WWWForm form)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    // as Unity does, any number of slashes after the scheme: file:////data/x is /data/x
                    m_Bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring("file://".Length)));
                    return;
                }
                HttpResponseMessage rsp;
                if (form != null && form.m_Files.Count > 0)
                {
                    MultipartFormDataContent content = new MultipartFormDataContent();
                    foreach (KeyValuePair<string, string> p in form.m_Fields)
                        content.Add(new StringContent(p.Value), p.Key);
                    foreach (KeyValuePair<string, byte[]> p in form.m_Files)
                    {
                        string[] names = p.Key.Split('\n');
                        content.Add(new ByteArrayContent(p.Value), names[0], names[1]);
                    }
                    rsp = await s_Client.PostAsync(url, content).ConfigureAwait(false);
                }
                else if (postData != null)
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    rsp = await s_Client.PostAsync(url, content).ConfigureAwait(false);
                }
                else
                    rsp = await s_Client.GetAsync(url).ConfigureAwait(false);
                m_Bytes = await rsp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!rsp.IsSuccessStatusCode)
                    error = (int)rsp.StatusCode + " " + rsp.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public bool isDone
        {
            get { return m_Task.IsCompleted; }
        }

        /// <summary>
        /// Only 0 or 1; Unity reports the share received so far.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public string text
        {
            get { return isDone ? System.Text.Encoding.UTF8.GetString(m_Bytes) : ""; }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(m_Bytes);
                return t;
            }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public void Dispose()
        {
        }
    }
}
