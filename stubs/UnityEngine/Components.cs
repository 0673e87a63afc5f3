// Stand-in for the Unity engine's built-in components and assets: renderers, materials, meshes,
// textures, cameras, text meshes, particles, animation, rigidbodies and colliders, and sound
// sources. Nothing is drawn, simulated or heard: each member keeps the value set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  public class Shader : Object {
    /// <summary>
    /// Any name gives a new shader here, never null, unlike Unity, which gives null for a shader it
    /// can't find.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
    public static int PropertyToID(string name) => name.GetHashCode();
  }

  public class Material : Object {
    readonly Dictionary<string, object> props = new Dictionary<string, object>();
    public Shader shader { get; set; }
    public int renderQueue { get; set; }
    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }
    internal Material() { }
    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
    public Vector2 mainTextureOffset { get => props.TryGetValue("_MainTex_ST", out var v) ? (Vector2)v : Vector2.zero; set => props["_MainTex_ST"] = value; }
    public Vector2 mainTextureScale { get; set; } = Vector2.one;
    public bool HasProperty(string name) => props.ContainsKey(name);
    public Color GetColor(string name) => props.TryGetValue(name, out var v) ? (Color)v : Color.white;
    public void SetColor(string name, Color value) => props[name] = value;
    public float GetFloat(string name) => props.TryGetValue(name, out var v) ? (float)v : 0f;
    public void SetFloat(string name, float value) => props[name] = value;
    public void SetInt(string name, int value) => props[name] = (float)value;
    public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? (Texture)v : null;
    public void SetTexture(string name, Texture value) => props[name] = value;
    public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST"] = value;
    public Vector2 GetTextureOffset(string name) => props.TryGetValue(name + "_ST", out var v) ? (Vector2)v : Vector2.zero;
    public void SetVector(string name, Vector4 value) => props[name] = value;
    public void EnableKeyword(string k) { }
    public void DisableKeyword(string k) { }
  }

  public class Texture : Object {
    public int width { get; set; }
    public int height { get; set; }
    public FilterMode filterMode { get; set; }
    public TextureWrapMode wrapMode { get; set; }
  }
  public enum FilterMode { Point, Bilinear, Trilinear }
  public enum TextureWrapMode { Repeat, Clamp }
  public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

  public class Texture2D : Texture {
    Color[] pixels;
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
      this.width = width; this.height = height; pixels = new Color[width * height];
    }
    internal Texture2D() { }
    /// <summary>
    /// A coordinate outside the texture throws here, unlike Unity, which clamps or repeats it by
    /// the wrap mode.
    /// </summary>
    public Color GetPixel(int x, int y) => pixels[y * width + x];
    public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
    public Color[] GetPixels() => (Color[])pixels.Clone();
    public void SetPixels(Color[] c) => pixels = (Color[])c.Clone();
    // Reads the pixels of the screen: nothing is drawn here, so they stay blank.
    public void ReadPixels(Rect source, int destX, int destY) { }
    public void Apply() { }
    /// <summary>
    /// Encoding gives an empty array here, unlike Unity, which gives the image's PNG bytes.
    /// </summary>
    public byte[] EncodeToPNG() => new byte[0];
    /// <summary>
    /// Any non-null data counts as loaded and the size and pixels stay as they were, unlike Unity,
    /// which decodes the image and resizes the texture.
    /// </summary>
    public bool LoadImage(byte[] data) => data != null;
  }

  public class RenderTexture : Texture {
    public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    internal RenderTexture() { }
    public static RenderTexture active { get; set; }
    public void Release() { }
  }

  public class Sprite : Object {
    public Texture2D texture { get; set; }
    public Rect rect { get; set; }
    public Vector2 pivot { get; set; }
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    /// <summary>
    /// The pixels-per-unit value is ignored here; Unity uses it to size the sprite.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
  }

  public class Mesh : Object {
    public Vector3[] vertices { get; set; } = new Vector3[0];
    public int[] triangles { get; set; } = new int[0];
    public Vector2[] uv { get; set; } = new Vector2[0];
    public Color[] colors { get; set; } = new Color[0];
    public void RecalculateNormals() { }
    public void RecalculateBounds() { }
    /// <summary>
    /// Combining leaves the mesh unchanged here, unlike Unity, which fills it from the given
    /// meshes.
    /// </summary>
    public void CombineMeshes(CombineInstance[] combine) { }
    /// <summary>
    /// Clear keeps uv and colors here, unlike Unity, which empties all vertex data.
    /// </summary>
    public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
  }
  public struct CombineInstance { public Mesh mesh { get; set; } public Matrix4x4 transform { get; set; } }

  public struct Bounds {
    public Vector3 center { get; set; }
    public Vector3 size { get; set; }
    public Vector3 extents => size * 0.5f;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
  }

  public class MeshFilter : Component {
    /// <summary>
    /// mesh and sharedMesh are one object here, while Unity's mesh getter gives the filter its own
    /// copy of a shared mesh.
    /// </summary>
    public Mesh mesh { get; set; } = new Mesh();
    public Mesh sharedMesh { get => mesh; set => mesh = value; }
  }

  public class Renderer : Component {
    Material[] mats = { new Material() };
    public bool enabled { get; set; } = true;
    /// <summary>
    /// material and sharedMaterial are the same object here, unlike Unity, where reading material
    /// makes a copy for this renderer.
    /// </summary>
    public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
    public Material sharedMaterial { get => material; set => material = value; }
    public Material[] materials { get => mats; set => mats = value; }
    public Material[] sharedMaterials { get => mats; set => mats = value; }
    public int sortingOrder { get; set; }
    public string sortingLayerName { get; set; } = "Default";
    public bool isVisible => enabled && gameObject.activeInHierarchy;
    /// <summary>
    /// Bounds come from the position and world scale, not from a mesh or sprite as in Unity.
    /// </summary>
    public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    public bool receiveShadows { get; set; }
    internal override void ResetCopy(GameObject go) { base.ResetCopy(go); mats = (Material[])mats.Clone(); }
  }
  public class MeshRenderer : Renderer { }
  public class SkinnedMeshRenderer : Renderer { }
  public class LineRenderer : Renderer { public int positionCount { get; set; } public void SetPosition(int i, Vector3 p) { } }
  public class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
    public bool flipX { get; set; }
    public bool flipY { get; set; }
  }
  public class TrailRenderer : Renderer {
    public float time { get; set; } = 5f;
    public float startWidth { get; set; } = 1f;
    public float endWidth { get; set; } = 1f;
    public Color startColor { get; set; } = Color.white;
    public Color endColor { get; set; } = Color.white;
    public bool emitting { get; set; } = true;
    public void Clear() { }
  }
  public class ParticleSystemRenderer : Renderer { }

  public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

  public class Camera : Behaviour {
    /// <summary>
    /// Any active, enabled camera can be found here, whatever its tag; Unity gives the one tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();
    public float orthographicSize { get; set; } = 5f;
    public bool orthographic { get; set; }
    public float fieldOfView { get; set; } = 60f;
    public float aspect => (float)Screen.width / Screen.height;
    public Color backgroundColor { get; set; }
    public CameraClearFlags clearFlags { get; set; }
    public RenderTexture targetTexture { get; set; }
    public int cullingMask { get; set; } = -1;
    public float depth { get; set; }
    public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
    public int pixelWidth => Screen.width;
    public int pixelHeight => Screen.height;
    public void Render() { }
    // The camera looks along its +Z: pixels from the centre of the screen, by the orthographic size
    // or by the vertical field of view.
    float PixelsPerUnitAt(float depth) =>
      Screen.height / (2f * (orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad)));
    public Vector3 WorldToScreenPoint(Vector3 p) {
      Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
      float unit = PixelsPerUnitAt(local.z);
      return new Vector3(Screen.width / 2f + local.x * unit, Screen.height / 2f + local.y * unit, local.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 p) {
      float unit = PixelsPerUnitAt(p.z);
      return transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) / unit, (p.y - Screen.height / 2f) / unit, p.z);
    }
    public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
    public Ray ScreenPointToRay(Vector3 p) => orthographic
      ? new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward)
      : new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);
  }

  public class Light : Behaviour {
    public Color color { get; set; } = Color.white;
    public float intensity { get; set; } = 1f;
    public float range { get; set; } = 10f;
  }

  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
  public enum TextAlignment { Left, Center, Right }
  public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
  public struct CharacterInfo { public int index; public int advance; [Obsolete] public float width; }
  // No glyphs are loaded: a font finds no character's measures.
  public class Font : Object { public bool GetCharacterInfo(char ch, out CharacterInfo info) { info = default; return false; } }

  [RequireComponent(typeof(MeshRenderer))]
  public class TextMesh : Component {
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
    public int fontSize { get; set; }
    public float characterSize { get; set; } = 1f;
    public float lineSpacing { get; set; } = 1f;
    public TextAnchor anchor { get; set; }
    public TextAlignment alignment { get; set; }
    public FontStyle fontStyle { get; set; }
    public Font font { get; set; }
    public float offsetZ { get; set; }
  }

  public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
  public enum ParticleSystemSimulationSpace { Local, World, Custom }

  public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

  [RequireComponent(typeof(ParticleSystemRenderer))]
  public class ParticleSystem : Component {
    bool playing;
    public struct MinMaxCurve {
      public float constant { get; set; }
      public float constantMin { get; set; }
      public float constantMax { get; set; }
      public MinMaxCurve(float constant) : this() { this.constant = constantMin = constantMax = constant; }
      public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }
    public struct MinMaxGradient {
      public ParticleSystemGradientMode mode { get; set; }
      public Color color { get; set; }
      public Color colorMin { get; set; }
      public Color colorMax { get; set; }
      public MinMaxGradient(Color color) : this() { this.color = color; }
      public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
    }
    public struct Particle {
      public Vector3 position { get; set; }
      public float remainingLifetime { get; set; }
      public float startLifetime { get; set; }
    }
    public class MainModule {
      public MinMaxGradient startColor { get; set; } = Color.white;
      public MinMaxCurve startSize { get; set; } = 1f;
      public MinMaxCurve startSpeed { get; set; } = 5f;
      public MinMaxCurve startLifetime { get; set; } = 5f;
      public MinMaxCurve startRotation { get; set; }
      public MinMaxCurve gravityModifier { get; set; }
      public float duration { get; set; } = 5f;
      public float simulationSpeed { get; set; } = 1f;
      public bool loop { get; set; } = true;
      public bool playOnAwake { get; set; } = true;
      public ParticleSystemSimulationSpace simulationSpace { get; set; }
      public MinMaxCurve startDelay { get; set; }
      public float startDelayMultiplier { get; set; }
      /// <summary>
      /// Setting the multiplier replaces the curve by that constant, while in Unity it scales the
      /// curve.
      /// </summary>
      public float startLifetimeMultiplier { get => startLifetime.constant; set => startLifetime = value; }
      public float gravityModifierMultiplier { get => gravityModifier.constant; set => gravityModifier = value; }
    }
    public class EmissionModule {
      public bool enabled { get; set; } = true;
      public MinMaxCurve rateOverTime { get; set; } = 10f;
    }
    public class ShapeModule { public float radius { get; set; } = 1f; public Vector3 scale { get; set; } = Vector3.one; }
    MainModule mainModule = new MainModule();
    EmissionModule emissionModule = new EmissionModule();
    ShapeModule shapeModule = new ShapeModule();
    public MainModule main => mainModule;
    public EmissionModule emission => emissionModule;
    public ShapeModule shape => shapeModule;
    public bool isPlaying => playing;
    public bool isStopped => !playing;
    public bool isPaused { get; private set; }
    /// <summary>
    /// IsAlive follows only Play and Stop, and the stop behaviour is ignored; in Unity a system
    /// that stops emitting stays alive while its particles last.
    /// </summary>
    public bool IsAlive(bool withChildren = true) => playing;
    // No particles are simulated, so there are none to read or change.
    public int particleCount => 0;
    public int GetParticles(Particle[] particles) => 0;
    public void SetParticles(Particle[] particles, int size) { }
    public float gravityModifier { get => mainModule.gravityModifier.constant; set => mainModule.gravityModifier = value; }
    public float time { get; set; }
    public Color startColor { get => mainModule.startColor.color; set => mainModule.startColor = value; }
    public float startSize { get => mainModule.startSize.constant; set => mainModule.startSize = value; }
    public float startLifetime { get => mainModule.startLifetime.constant; set => mainModule.startLifetime = value; }
    public float startSpeed { get => mainModule.startSpeed.constant; set => mainModule.startSpeed = value; }
    public float duration => mainModule.duration;
    public bool loop { get => mainModule.loop; set => mainModule.loop = value; }
    public float playbackSpeed { get => mainModule.simulationSpeed; set => mainModule.simulationSpeed = value; }
    internal override void ResetCopy(GameObject go) {
      base.ResetCopy(go);
      mainModule = (MainModule)Clone(mainModule); emissionModule = (EmissionModule)Clone(emissionModule); shapeModule = (ShapeModule)Clone(shapeModule);
      playing = false;
    }
    static object Clone(object o) => o.GetType().GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(o, null);
    public void Play() => Play(true);
    public void Play(bool withChildren) {
      playing = true; isPaused = false;
      if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) { p.playing = true; p.isPaused = false; }
    }
    public void Stop() => Stop(true);
    public void Stop(bool withChildren, ParticleSystemStopBehavior behavior = ParticleSystemStopBehavior.StopEmitting) {
      playing = false;
      if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false;
    }
    /// <summary>
    /// withChildren is ignored, so child systems are not paused, unlike Unity.
    /// </summary>
    public void Pause(bool withChildren = true) { isPaused = true; }
    public void Clear(bool withChildren = true) { }
    public void Emit(int count) { }
    public void Simulate(float t, bool withChildren = true, bool restart = true) { time = t; }
  }

  public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
  public class AnimationClip : Object { public float length { get; set; } = 1f; public WrapMode wrapMode { get; set; } }
  public class AnimationState {
    public float speed { get; set; } = 1f;
    public float time { get; set; }
    public float normalizedTime { get; set; }
    public float length { get; set; } = 1f;
    public string name { get; set; }
    public WrapMode wrapMode { get; set; }
  }

  public class Animation : Behaviour, System.Collections.IEnumerable {
    readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
    string playing;
    public AnimationClip clip { get; set; }
    public bool isPlaying => playing != null;
    public WrapMode wrapMode { get; set; }
    /// <summary>
    /// Any name gives a state, made on first use, unlike Unity, which gives null for a name with no
    /// clip.
    /// </summary>
    public AnimationState this[string name] { get { if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name }; return s; } }
    /// <summary>
    /// Play gives true even with no clip, and isPlaying then stays true until Stop, since time
    /// never runs; Unity gives false for a missing clip and stops a clip that isn't looped when it
    /// ends.
    /// </summary>
    public bool Play() { playing = clip?.name ?? ""; return true; }
    public bool Play(string animation) { playing = animation; return true; }
    public void Stop() { playing = null; }
    public void Stop(string name) { if (playing == name) playing = null; }
    public bool IsPlaying(string name) => playing == name;
    public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
    public void Rewind() { }
    public void Sample() { }
    public System.Collections.IEnumerator GetEnumerator() => states.Values.GetEnumerator();
  }

  public class RuntimeAnimatorController : Object { }
  public struct AnimatorStateInfo {
    public float normalizedTime { get; set; }
    public int shortNameHash { get; set; }
    public bool IsName(string name) => shortNameHash == Animator.StringToHash(name);
  }

  public class Animator : Behaviour {
    readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    string state = "";
    public float speed { get; set; } = 1f;
    public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    public static int StringToHash(string name) => name.GetHashCode();
    public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;
    /// <summary>
    /// A trigger stays true until ResetTrigger; Unity clears it once a transition uses it.
    /// </summary>
    public void SetTrigger(string name) => parameters[name] = true;
    public void ResetTrigger(string name) => parameters.Remove(name);
    public void SetBool(string name, bool value) => parameters[name] = value;
    public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
    public void SetInteger(string name, int value) => parameters[name] = value;
    public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
    /// <summary>
    /// The state is whatever Play set last, at once and for any layer, and always reported finished
    /// (normalized time 1), unlike Unity, where states change through the controller over time.
    /// </summary>
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { shortNameHash = StringToHash(state), normalizedTime = 1f };
  }

  public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
  [Flags]
  public enum RigidbodyConstraints {
    None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
    FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
  }
  public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
  public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

  // No physics step runs: forces change the velocity as the engine would at once
  // (VelocityChange, Impulse), and nothing moves the body but the scripts.
  public class Rigidbody : Component {
    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }
    public float mass { get; set; } = 1f;
    public float drag { get; set; }
    public float angularDrag { get; set; } = 0.05f;
    public bool useGravity { get; set; } = true;
    public bool isKinematic { get; set; }
    public bool freezeRotation { get; set; }
    public float maxAngularVelocity { get; set; } = 7f;
    public RigidbodyConstraints constraints { get; set; }
    public CollisionDetectionMode collisionDetectionMode { get; set; }
    public RigidbodyInterpolation interpolation { get; set; }
    public Vector3 position { get => transform.position; set => transform.position = value; }
    public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    public void MovePosition(Vector3 p) => transform.position = p;
    public void MoveRotation(Quaternion r) => transform.rotation = r;
    public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
    public void AddForce(Vector3 force, ForceMode mode) {
      if (isKinematic) return;
      switch (mode) {
        case ForceMode.VelocityChange: velocity += force; break;
        case ForceMode.Impulse: velocity += force / mass; break;
        case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
        default: velocity += force / mass * Time.fixedDeltaTime; break;
      }
    }
    public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
    /// <summary>
    /// Torque here ignores the mode, mass and inertia and is added to the angular velocity as
    /// given; maxAngularVelocity is never applied.
    /// </summary>
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += torque; }
    public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(new Vector3(x, y, z)), mode);
    public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
    public void Sleep() { velocity = angularVelocity = Vector3.zero; }
    public void WakeUp() { }
    public bool IsSleeping() => velocity == Vector3.zero;
  }

  public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } public float staticFriction { get; set; } }

  public class Collider : Component {
    public bool enabled { get; set; } = true;
    public bool isTrigger { get; set; }
    public PhysicMaterial material { get; set; }
    public PhysicMaterial sharedMaterial { get => material; set => material = value; }
    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    /// <summary>
    /// The collider's position is given whatever the point, unlike Unity, which gives the nearest
    /// point on the collider, or the point itself inside it.
    /// </summary>
    public Vector3 ClosestPoint(Vector3 p) => transform.position;
  }
  public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
  public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
  public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; }
  public class Collider2D : Behaviour { public bool isTrigger { get; set; } public Vector2 offset { get; set; } }
  public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
  public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }

  public struct ContactPoint {
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public Collider thisCollider { get; set; }
    public Collider otherCollider { get; set; }
  }

  // What the engine hands to OnCollisionEnter/Stay/Exit; a test or the example builds it for the
  // hit it sends.
  public class Collision {
    public Collision() { }
    public Collision(Collider collider, params ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }
    public Collider collider { get; set; }
    public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    public Vector3 relativeVelocity { get; set; }
    public GameObject gameObject => collider?.gameObject;
    public Transform transform => collider?.transform;
    public Rigidbody rigidbody => collider?.attachedRigidbody;
    public Vector3 impulse { get; set; }
    public ContactPoint GetContact(int index) => contacts[index];
  }

  public class AudioClip : Object { public float length { get; set; } }

  public class AudioSource : Behaviour {
    bool playing;
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public float pitch { get; set; } = 1f;
    public bool loop { get; set; }
    public bool mute { get; set; }
    public bool playOnAwake { get; set; } = true;
    public float time { get; set; }
    public bool isPlaying => playing;
    /// <summary>
    /// A clip never ends here: isPlaying stays true until Stop or Pause, whatever the clip's length
    /// or loop.
    /// </summary>
    public void Play() { playing = clip != null; time = 0f; }
    /// <summary>
    /// Delays are ignored here: playback starts at once, unlike Unity.
    /// </summary>
    public void Play(ulong delay) => Play();
    public void PlayDelayed(float delay) => Play();
    public void PlayOneShot(AudioClip clip) { }
    public void PlayOneShot(AudioClip clip, float volumeScale) { }
    public void Stop() { playing = false; }
    public void Pause() { playing = false; }
    public void UnPause() { playing = clip != null; }
  }
  public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

  public static class Graphics {
    public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
    public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
    public static void Blit(Texture source, RenderTexture dest) { }
    public static void Blit(Texture source, RenderTexture dest, Material mat) { }
  }

  public static class Gizmos {
    public static Color color { get; set; }
    public static void DrawWireCube(Vector3 center, Vector3 size) { }
    public static void DrawCube(Vector3 center, Vector3 size) { }
    public static void DrawSphere(Vector3 center, float radius) { }
    public static void DrawWireSphere(Vector3 center, float radius) { }
    public static void DrawLine(Vector3 from, Vector3 to) { }
  }

  public class RectTransform : Transform {
    /// <summary>
    /// anchoredPosition is the local position here, ignoring anchors and pivot; in Unity it is
    /// measured from the anchors' reference point.
    /// </summary>
    public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    public Vector2 sizeDelta { get; set; }
    public Vector2 anchorMin { get; set; }
    public Vector2 anchorMax { get; set; }
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 offsetMin { get; set; }
    public Vector2 offsetMax { get; set; }
    /// <summary>
    /// The rect is sizeDelta placed around the pivot, which matches Unity only while the anchors
    /// meet at one point.
    /// </summary>
    public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    public void SetSizeWithCurrentAnchors(Axis axis, float size) { sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size); }
    public enum Axis { Horizontal, Vertical }
  }

  public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
  public class Canvas : Behaviour {
    public RenderMode renderMode { get; set; }
    public Camera worldCamera { get; set; }
    public int sortingOrder { get; set; }
    public float scaleFactor { get; set; } = 1f;
    public string sortingLayerName { get; set; }
    public bool overrideSorting { get; set; }
    public bool pixelPerfect { get; set; }
  }

  public static class RectTransformUtility {
    public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos) =>
      cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, 0), Vector3.forward);
  }
  public class CanvasGroup : Behaviour {
    public float alpha { get; set; } = 1f;
    public bool interactable { get; set; } = true;
    public bool blocksRaycasts { get; set; } = true;
  }
}
