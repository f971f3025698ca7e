// Stand-in for the Unity engine's state-only components, written for this project: Camera, Animator,
// AudioSource, AudioHighPassFilter, LensFlare, renderers and materials, Projector, Texture and Gizmos.
// Nothing is drawn or heard; each keeps the state the scripts set so the host can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float[] layerCullDistances = new float[32];
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string currentState = "";
        /// <summary>
        /// Play only records the state name in this stub; unlike Unity, no animation runs.
        /// </summary>
        public void Play(string stateName) => currentState = stateName;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true here until Stop, unlike Unity, where it turns false once the clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
    }

    public class Texture : Object
    {
        public Texture(string name = "Texture") { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material(string name = "Material") { this.name = name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out float v) ? v : 0f;
        public void SetColor(string n, Color c) => colors[n] = c;
        public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : Color.white;
        public void SetTexture(string n, Texture t) => textures[n] = t;
        public Texture GetTexture(string n) => textures.TryGetValue(n, out Texture t) ? t : null;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        /// <summary>
        /// The first read makes a blank material named after the object, unlike Unity, which
        /// returns a copy of the renderer's shared material.
        /// </summary>
        public Material material { get => mat ?? (mat = new Material(name)); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount
        {
            get => points.Length;
            set => System.Array.Resize(ref points, value);
        }
        public void SetPosition(int i, Vector3 p) => points[i] = p;
        public Vector3 GetPosition(int i) => points[i];
    }

    public class Projector : Behaviour
    {
        Material mat;
        public Material material { get => mat ?? (mat = new Material(name)); set => mat = value; }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// DrawSphere and DrawRay draw nothing in this stub, unlike Unity, which draws them in the
        /// Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
