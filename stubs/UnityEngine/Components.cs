// Part of the stand-in for the Unity engine: the built-in components the scripts use (audio,
// animation, particles, renderers, materials, cameras, canvas, rigidbody), Gizmos, GUI.Button, and
// the bits of UnityEngine.UI and UnityEngine.EventSystems. Nothing is drawn or heard; they keep the state that is read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_clip;
        [SerializeField] bool m_loop;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float startTime, pausedAt; // pausedAt: seconds already played when paused

        public AudioClip clip { set { m_clip = value; } }
        // Nothing is heard, so volume and pitch are taken and not kept.
        public float volume { set { } }
        public float pitch { set { } }
        public bool loop { set { m_loop = value; } }

        // Playing from Play until Pause/Stop, or until the clip's length has passed in scaled time.
        public bool isPlaying
        {
            get { return playing && !paused && m_clip != null && (m_loop || Time.time - startTime < m_clip.length); }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startTime = Time.time;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            pausedAt = Time.time - startTime;
            paused = true;
        }

        public void UnPause()
        {
            if (!playing || !paused) return;
            startTime = Time.time - pausedAt;
            paused = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public enum WrapMode { Loop = 2, Default = 0 }
    public enum PlayMode { StopSameLayer = 0 }

    public class AnimationState
    {
        internal AnimationState() { }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
    }

    public class Animation : Behaviour
    {
        // Clips are blank placeholders: a state is made on first use of a name and kept.
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] string current;

        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (animation == null) return;
            _ = this[animation];
            current = animation;
        }

        public bool IsPlaying(string name) { return current != null && current == name; }
        public bool isPlaying { get { return current != null; } }
        public void Stop() { current = null; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { if (name != null) bools[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return name != null && bools.TryGetValue(name, out v) && v;
        }
    }

    /// <summary>Plays when its object becomes active (play on awake) and stops when it becomes inactive.</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] internal bool playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public bool isPlaying { get { return playing; } }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_material;

        // Nothing is drawn, so enabled is taken and not kept.
        public bool enabled { set { } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material material
        {
            get
            {
                if (m_material == null) m_material = new Material((Shader)null) { name = "Default-Material (Instance)" };
                return m_material;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_mesh;
        [SerializeField] List<float> weights = new List<float>();

        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }

        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0) return;
            while (weights.Count <= index) weights.Add(0f);
            weights[index] = value;
        }

        public float GetBlendShapeWeight(int index)
        {
            return index >= 0 && index < weights.Count ? weights[index] : 0f;
        }
    }

    public class Mesh : Object
    {
        public int blendShapeCount { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_color = Color.white;
        public Color color { get { return m_color; } set { m_color = value; } }
    }

    public class Material : Object
    {
        public Material(Shader shader) { }

        public Vector2 mainTextureOffset { get; set; }

        // Nothing is drawn, so shader values are taken and not kept.
        public void SetFloat(string name, float value) { }
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal static void ResetCache() { found = new Dictionary<string, Shader>(); }

        // No shaders are compiled here: any name gives a placeholder, the same one each time.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_fieldOfView = 60f;

        public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] float m_planeDistance = 100f;
        public float planeDistance { get { return m_planeDistance; } set { m_planeDistance = value; } }
    }

    public class Rigidbody : Component
    {
        // Nothing is simulated, so freezeRotation is taken and not kept.
        public bool freezeRotation { set { } }
    }

    public static class Gizmos
    {
        public static Color color { set { } }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        // True when a touch that began this frame lies inside the rect. GUI space has its origin
        // at the top left, so a touch's y is flipped against the screen height.
        public static bool Button(Rect position, string text)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase == TouchPhase.Began && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)))
                    return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value; } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour { }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 pressPosition { get; }
    }
}
