// Stand-in for the Unity engine, in 2D: rotations turn about z.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  /// <summary>
  /// Minimal 2D engine types for running game code, with PlayerLoop.frame sending FixedUpdate and
  /// Update to live MonoBehaviours and resuming coroutines.
  /// </summary>
  public class Object {
    public virtual string name { get; set; }

    /// <summary>
    /// Unlike Unity, the clone gets a fresh Transform at the origin, no children, shallow copies of
    /// the other components, and no Awake call.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Component {
      var go = new GameObject(original.name + "(Clone)");
      var components = original.gameObject.components;
      foreach (var component in components.Skip(1)) // all but the Transform, always the first
        go.add((Component) component.MemberwiseClone());
      return (T) go.components[components.IndexOf(original)];
    }

    /// <summary>
    /// Includes inactive objects, which Unity leaves out by default.
    /// </summary>
    public static T[] FindObjectsOfType<T>() => MonoBehaviour.live.OfType<T>().ToArray();
  }

  public class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name) {
      this.name = name;
      transform = AddComponent<Transform>();
    }

    /// <summary>
    /// Only sets the flag, unlike Unity: no OnEnable or OnDisable is sent, and children are not
    /// affected.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new() {
      var component = new T();
      add(component);
      PlayerLoop.send(component, "Awake");
      return component;
    }

    internal void add(Component component) {
      component.gameObject = this;
      components.Add(component);
      if (component is MonoBehaviour behaviour) MonoBehaviour.live.Add(behaviour);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() {
      var found = GetComponent<T>();
      for (var i = 0; found == null && i < transform.children.Count; i++)
        found = transform.children[i].GetComponentInChildren<T>();
      return found;
    }
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

    /// <summary>
    /// Unlike Unity, returns nothing and keeps running after the object is deactivated; any yielded
    /// value other than WaitForSeconds waits one frame.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => PlayerLoop.resume(routine);
  }

  public class Transform : Component {
    internal readonly List<Transform> children = new List<Transform>();
    Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    // The game sets world values on root objects only, and parents keeping local ones.
    public Vector3 position {
      get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
      set => localPosition = value;
    }

    public Quaternion rotation {
      get => parent == null ? localRotation : parent.rotation * localRotation;
      set => localRotation = value;
    }

    public Vector3 right => rotation * Vector3.right;

    /// <summary>
    /// worldPositionStays is ignored and local values are kept, unlike Unity when it is true.
    /// </summary>
    public void SetParent(Transform newParent, bool worldPositionStays) {
      parent?.children.Remove(this);
      parent = newParent;
      newParent?.children.Add(this);
    }
  }

  public static class Time {
    public static float deltaTime, fixedDeltaTime;
  }

  public class WaitForSeconds {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  // Not Unity's API: one frame of the engine.
  public static class PlayerLoop {
    static readonly List<(IEnumerator routine, float wait)> waiting = new List<(IEnumerator, float)>();

    public static void frame(float seconds) {
      Time.deltaTime = Time.fixedDeltaTime = seconds;
      var due = waiting.ToArray();
      waiting.Clear();
      // No Start or LateUpdate is sent, unlike Unity.
      var running = MonoBehaviour.live.Where(b => b.enabled && b.gameObject.activeSelf).ToArray();
      foreach (var behaviour in running) send(behaviour, "FixedUpdate");
      foreach (var behaviour in running) send(behaviour, "Update");
      foreach (var (routine, wait) in due) {
        if (wait - seconds > 1e-4f) waiting.Add((routine, wait - seconds));
        else resume(routine);
      }
    }

    internal static void resume(IEnumerator routine) {
      if (routine.MoveNext()) waiting.Add((routine, (routine.Current as WaitForSeconds)?.seconds ?? 0));
    }

    internal static void send(object target, string message) {
      const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
      var type = target.GetType();
      while (type != null && type.GetMethod(message, flags) == null) type = type.BaseType;
      type?.GetMethod(message, flags).Invoke(target, null);
    }
  }

  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public float magnitude => (float) Math.Sqrt(x * x + y * y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2})";
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static readonly Vector3 zero = new Vector3(0, 0), right = new Vector3(1, 0), forward = new Vector3(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
  }

  public struct Quaternion {
    float degrees;
    public static readonly Quaternion identity = new Quaternion();
    public static Quaternion Euler(Vector3 euler) => new Quaternion {degrees = euler.z};
    public Vector3 eulerAngles => new Vector3(0, 0, degrees);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion {degrees = a.degrees + b.degrees};

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var radians = q.degrees * Math.PI / 180;
      float cos = (float) Math.Cos(radians), sin = (float) Math.Sin(radians);
      return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color Lerp(Color from, Color to, float t) {
      t = Mathf.Clamp(t, 0, 1);
      return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    public override string ToString() => "#" + string.Concat(new[] {r, g, b, a}.Select(c => ((int) Math.Round(c * 255)).ToString("X2")));
  }

  public static class Mathf {
    public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    public static float InverseLerp(float a, float b, float value) => a == b ? 0 : Clamp((value - a) / (b - a), 0, 1);
  }

  public enum ForceMode2D { Force, Impulse }

  public class Rigidbody2D : Component {
    public Vector2 velocity;

    // Unit mass.
    public void AddForce(Vector2 force, ForceMode2D mode) {
      // ForceMode2D.Force does nothing here, where Unity applies it over the physics step.
      if (mode == ForceMode2D.Impulse) velocity += force;
    }
  }

  public class Material : Object {
    public Color color;
  }

  public class Renderer : Component {
    public Material[] materials;
    /// <summary>
    /// Returns the shared first material, where Unity's material makes a copy for each renderer.
    /// </summary>
    public Material material => materials[0];
  }

  // Prints its name in place of drawing particles.
  public class ParticleSystem : Component {
    public void Play() => Console.WriteLine($"[particles] {name}");
  }

  public enum KeyCode { UpArrow }

  public static class Input {
    public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    public static bool GetKey(KeyCode key) => held.Contains(key);
  }

  public class SerializeField : Attribute {}

  public class RequireComponent : Attribute {
    public RequireComponent(Type type) {}
  }
}

namespace UnityEngine.Serialization {
  public class FormerlySerializedAs : Attribute {
    public FormerlySerializedAs(string oldName) {}
  }
}

namespace UnityEngine.UI {
  public class Image : Behaviour {
    public Color color;
    /// <summary>
    /// Not clamped here, whereas Unity clamps fillAmount to 0..1.
    /// </summary>
    public float fillAmount;
  }

  public class Text : Behaviour {
    public string text;
  }

  public class Button : Behaviour {}
}
