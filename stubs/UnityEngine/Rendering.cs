// Stand-in for Unity: rendering, sound and animation keep their state only; Camera maps points.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 2, height = 2;
    }

    public class Texture2D : Texture
    {
        byte[] data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Unlike Unity, which decodes PNG or JPG data and resizes the texture to match, this stub
        /// stores the bytes as they are, always returns true and leaves width and height unchanged.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
        public byte[] EncodeToPNG() => data;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored in this stub, unlike Unity, which uses
        /// them to place and scale the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class Font : Object { }
    public class GUIStyle { }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset;
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) => properties.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) => properties.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) => properties.TryGetValue(name, out var v) ? (Texture)v : null;
        public void SetMatrix(string name, Matrix4x4 value) { properties[name] = value; }
        internal Material Copy()
        {
            var m = new Material { name = name, mainTextureOffset = mainTextureOffset };
            foreach (var p in properties) m.properties[p.Key] = p.Value;
            return m;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        /// <summary>
        /// The bounds here are the transform's position and lossy scale, unlike Unity, which
        /// derives them from the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { public Mesh mesh; }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }


    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
    }

    public class Light : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public Camera() { cameras.Add(this); }
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c.destroyed);
                return cameras.Find(c => c.gameObject != null && c.tag == "MainCamera" && c.isActiveAndEnabled);
            }
        }
        /// <summary>
        /// In Unity, current is the camera that is rendering right now and is null otherwise; this
        /// stub always returns main.
        /// </summary>
        public static Camera current => main;
        /// <summary>
        /// The aspect ratio comes from the whole screen, and rect is ignored by the point mappings
        /// below, unlike Unity, which uses the camera's pixel rect.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        // Viewport (0..1, z = distance along the view) to the world and back.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
            var local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = orthographic ? orthographicSize : local.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
            if (h == 0) h = 1e-5f;
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
            var far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// This does nothing here, unlike Unity, which rebuilds canvas layouts at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public bool IsAlive(bool withChildren = true) => isPlaying;
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Playback never advances or ends on its own in this stub, unlike Unity, where a clip that
        /// does not loop stops at its end and time advances.
        /// </summary>
        public void Play() { isPlaying = true; time = 0f; }
        public void Stop() { isPlaying = false; }
    }

    public class Animation : Behaviour
    {
        public string playing;
        public bool isPlaying => playing != null;
        /// <summary>
        /// With no argument, this stub records the component's object name as the playing clip,
        /// unlike Unity, which plays the component's default clip.
        /// </summary>
        public bool Play() { playing = name; return true; }
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() { playing = null; }
    }

    public struct AnimatorStateInfo { }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // No Java runtime: calls return the type's default, and a Java object is a blank stand-in.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        static T Default<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T);
        public T Call<T>(string methodName, params object[] args) => Default<T>();
        public void Call(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Default<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class SerializeField : Attribute { }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } public SpaceAttribute() { } }
}
