// Stand-in for Unity's rendering, audio, animation, physics, navigation, input and immediate GUI: inert, keeping what is set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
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
        /// The body is empty, so the texture's pixels never change; Unity copies the given area of
        /// the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            // Always gives an empty array, not PNG data as Unity's EncodeToPNG does.
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Shader : Object
    {
        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// Gives a new shader carrying the name for any name at all; Unity returns null when no
        /// shader by that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        /// <summary>
        /// Keyword calls are ignored here; in Unity they switch a global shader keyword.
        /// </summary>
        public static void EnableKeyword(string keyword)
        {
        }

        public static void DisableKeyword(string keyword)
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_kValues = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            m_strName = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            m_kValues = new Dictionary<string, object>(source.m_kValues);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 2000;

        public void SetFloat(string propertyName, float value)
        {
            m_kValues[propertyName] = value;
        }

        public void SetColor(string propertyName, Color color)
        {
            m_kValues[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            object o;
            return m_kValues.TryGetValue(propertyName, out o) ? (Color)o : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_kValues[propertyName + "_ST_Offset"] = offset;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            m_kValues[propertyName + "_ST_Scale"] = scale;
        }
    }

    public class Mesh : Object
    {
        // As the engine's, a new mesh's arrays are empty, not null.
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void MarkDynamic()
        {
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_kMesh;

        public Mesh mesh
        {
            get { return m_kMesh ?? (m_kMesh = new Mesh()); }
            set { m_kMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material m_kMaterial;

        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }

        /// <summary>
        /// Unity's material getter hands back a private copy of the shared material for this
        /// renderer. Here material and sharedMaterial are one object, so a change made through
        /// either is seen through both.
        /// </summary>
        public Material material
        {
            get { return m_kMaterial ?? (m_kMaterial = new Material((Shader)null)); }
            set { m_kMaterial = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        /// <summary>
        /// Always a one-element array holding the same material.
        /// </summary>
        public Material[] sharedMaterials
        {
            get { return new[] { material }; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        // The enabled camera tagged MainCamera, else the first enabled camera in the scene.
        public static Camera main
        {
            get
            {
                Camera[] kAll = Object.FindObjectsOfType<Camera>();
                return kAll.FirstOrDefault(c => c.tag == "MainCamera") ?? kAll.FirstOrDefault();
            }
        }

        /// <summary>
        /// Draws nothing; a targetTexture is never filled.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Always projects as a perspective camera from fieldOfView and the full Screen size. Unity
        /// also handles orthographic cameras and the camera's own viewport rect.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (h == 0f)
            {
                return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, p.z);
            }
            float fAspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / (h * fAspect) + 1f) * 0.5f * Screen.width, (p.y / h + 1f) * 0.5f * Screen.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float fAspect = (float)Screen.width / Screen.height;
            Vector3 d = new Vector3((position.x / Screen.width * 2f - 1f) * h * fAspect, (position.y / Screen.height * 2f - 1f) * h, 1f);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        /// <summary>
        /// Always false, and Play and Stop do nothing, unlike Unity, where Play starts the clip and
        /// isPlaying turns true.
        /// </summary>
        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        public float length { get; set; }
    }

    public class TrackedReference
    {
    }

    public class AnimationState : TrackedReference
    {
        public string name { get; set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public AnimationClip clip { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_kStates = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return false; }
        }

        /// <summary>
        /// A name with no state gets a new empty state, which is added to the list. Unity's indexer
        /// returns null for an unknown name.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = m_kStates.FirstOrDefault(x => x.name == name);
                if (s == null)
                {
                    s = new AnimationState();
                    s.name = name;
                    m_kStates.Add(s);
                }
                return s;
            }
        }

        /// <summary>
        /// Both overloads report success without playing anything.
        /// </summary>
        public bool Play()
        {
            return true;
        }

        public bool Play(string animation)
        {
            return true;
        }

        public void Stop()
        {
        }

        public void CrossFade(string animation)
        {
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            this[newName].clip = clip;
        }

        /// <summary>
        /// An unknown name, or a state with no clip, gives a new clip with that name; Unity returns
        /// null here.
        /// </summary>
        public AnimationClip GetClip(string name)
        {
            AnimationState s = m_kStates.FirstOrDefault(x => x.name == name);
            if (s != null && s.clip != null)
            {
                return s.clip;
            }
            AnimationClip c = new AnimationClip();
            c.name = name;
            return c;
        }

        public IEnumerator GetEnumerator()
        {
            return m_kStates.ToList().GetEnumerator();
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // Hermite interpolation between the keys around t; clamped outside them.
        public float Evaluate(float t)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (t <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1];
                Keyframe b = keys[i];
                if (t <= b.time)
                {
                    float dt = b.time - a.time;
                    float s = dt > 0f ? (t - a.time) / dt : 0f;
                    float s2 = s * s;
                    float s3 = s2 * s;
                    return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                        + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Always false with an empty hit, since there is no physics scene.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    // Walks straight to its destination at its speed: no mesh, every point is walkable.
    public class NavMeshAgent : MonoBehaviour
    {
        Vector3 m_kDest;
        bool m_bHasDest;
        bool m_bStopped;

        public Vector3 destination
        {
            get { return m_bHasDest ? m_kDest : transform.position; }
            set { m_kDest = value; m_bHasDest = true; m_bStopped = false; }
        }
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public float radius { get; set; } = 0.5f;
        public float baseOffset { get; set; }
        public bool autoRepath { get; set; } = true;

        public void Stop()
        {
            m_bStopped = true;
        }

        public void Resume()
        {
            m_bStopped = false;
        }

        void Update()
        {
            if (m_bStopped || !m_bHasDest)
            {
                return;
            }
            Vector3 d = m_kDest - transform.position;
            float fStep = speed * Time.deltaTime;
            transform.position = d.magnitude <= fStep ? m_kDest : transform.position + d.normalized * fStep;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Input always reads as idle: the pointer sits at zero, no touches, no buttons held.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }

    public static class GUI
    {
        public static string TextArea(Rect position, string text)
        {
            return text;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Never reports a click.
        /// </summary>
        public static bool Button(string text)
        {
            return false;
        }

        public static void Label(string text)
        {
        }

        public static string TextField(string text)
        {
            return text;
        }
    }
}
