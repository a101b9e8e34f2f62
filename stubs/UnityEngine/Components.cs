// Stand-in for Unity's built-in components (UnityEngine: Camera, Canvas, CanvasRenderer, Renderer,
// MeshRenderer, Material, Animator, Animation, AudioSource, AudioClip). Nothing is drawn or heard:
// they keep the values the code sets. A Camera maps screen to world with one plain mapping: screen
// (x, y) is world (x, y), depth runs along +z from the camera's z. An AudioSource plays for its
// clip's length of game time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        internal static Camera[] Active => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();

        float Z => transform.position.z;
        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, Z), Vector3.forward);
        public Vector3 WorldToScreenPoint(Vector3 w) => new Vector3(w.x, w.y, w.z - Z);

        // Rendering clears the target texture to the background (nothing else is drawn).
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(clearFlags == CameraClearFlags.SolidColor ? backgroundColor : Color.clear);
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
    }

    public class CanvasRenderer : Component { }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { m_Name = name };
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Material(Shader shader) { m_Name = shader?.name ?? ""; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] internal bool visible;
        public Material sharedMaterial;
    }
    public class MeshRenderer : Renderer { }

    // Keeps parameter values; no animation is played.
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
    }

    public enum WrapMode { Loop = 2, Default = 0 }

    public class AnimationState
    {
        public float speed = 1f;
        public WrapMode wrapMode;
    }

    // Legacy Animation: a named state per clip, made on first use by name (clips come from the model).
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { wrapMode = wrapMode };
                return s;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { m_Name = name, length = frequency > 0 ? lengthSamples / (float)frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] double playStart = double.NaN;
        public void Play() => playStart = Time.now;
        public void PlayOneShot(AudioClip c) { }
    }
}
