// A plain stand-in for the Unity engine, which can't be had here: only the members that src/ calls,
// and the frame loop (Engine) that Unity runs. Nothing is rendered and no gravity is simulated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    internal float[] ToArray() => new[] { x, y, z };
}

// Euler degrees; nothing renders, so it turns nothing else.
public struct Quaternion { public Vector3 eulerAngles; }

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane
{
    Vector3 normal, point;
    public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal; point = inPoint; }
    static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public bool Raycast(Ray ray, out float enter)
    {
        float facing = Dot(normal, ray.direction);
        enter = facing == 0 ? 0 : Dot(normal, point - ray.origin) / facing;
        return enter > 0;
    }
}

public struct RaycastHit { public Transform transform; }
public struct Bounds { public Vector3 size; }
public enum KeyCode { Escape, Return }

public class Object
{
    public static T FindObjectOfType<T>() where T : Object => Engine.All<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public int layer;
    public readonly Transform transform;
    internal readonly List<Component> components = new();
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new()
    {
        components.Add(new T { gameObject = this });
        return (T)components[^1];
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    /// <summary>
    /// Inactive children are included here, unlike Unity, whose default leaves out components on
    /// inactive objects.
    /// </summary>
    public T[] GetComponentsInChildren<T>() =>
        gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
}

public class Transform : Component
{
    Vector3 local;
    internal readonly List<Transform> children = new();
    public Transform parent { get; private set; }
    public Quaternion rotation;

    // The world position; a child keeps its offset from its parent.
    public Vector3 position
    {
        // Parent rotation and scale are ignored here, unlike Unity, where a child's world position
        // also turns and scales with its parent.
        get => parent == null ? local : parent.position + local;
        set => local = parent == null ? value : value - parent.position;
    }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Moves along world axes here, unlike Unity, whose default moves along the transform's own
    /// rotated axes.
    /// </summary>
    public void Translate(Vector3 translation) => position += translation;
    /// <summary>
    /// Angles just add up here, so two turns of 200 read 400, unlike Unity, which reports
    /// eulerAngles wrapped into 0 to 360.
    /// </summary>
    public void Rotate(float x, float y, float z) => rotation.eulerAngles += new Vector3(x, y, z);

    // Keeps the world position either way.
    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        // Unity keeps the local position instead when worldPositionStays is false.
        if (newParent == parent) return;
        var world = position;
        parent?.children.Remove(this);
        parent = newParent;
        parent?.children.Add(this);
        position = world;
    }
}

// A box of the given size centred on its transform.
public class Collider : Component
{
    public Vector3 size = new(1, 1, 1);
    public bool isTrigger;
    public Bounds bounds => new Bounds { size = size };

    // Whether this box overlaps a box of otherSize centred on center.
    internal bool Overlaps(Vector3 center, Vector3 otherSize)
    {
        float[] a = transform.position.ToArray(), b = center.ToArray(), sa = size.ToArray(), sb = otherSize.ToArray();
        return Enumerable.Range(0, 3).All(i => Math.Abs(a[i] - b[i]) < (sa[i] + sb[i]) / 2);
    }

    // Where the ray enters the box; as in Unity, a box that holds the ray's origin is not hit.
    internal bool Hit(Ray ray, out float distance)
    {
        float[] o = ray.origin.ToArray(), d = ray.direction.ToArray(), c = transform.position.ToArray(), s = size.ToArray();
        float near = 0, far = float.MaxValue;
        for (int i = 0; i < 3; i++)
        {
            float t1 = (c[i] - s[i] / 2 - o[i]) / d[i], t2 = (c[i] + s[i] / 2 - o[i]) / d[i];
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }
        distance = near;
        return near <= far && !Overlaps(ray.origin, default);
    }
}

public class Rigidbody : Component { public bool isKinematic; }
public class CanvasGroup : Component { public float alpha = 1; }
public class MonoBehaviour : Component
{
    internal bool started;

    // Unity calls the scripts' messages by name, private ones too.
    internal void Send(string message, Collider other = null)
    {
        var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var args = method?.GetParameters().Length == 1 ? new object[] { other } : null;
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

public static class LayerMask
{
    // The project's user layers; Unity's start at 8.
    static readonly string[] layers = { "Food", "Plate", "Win" };
    public static int NameToLayer(string layerName)
    {
        int i = Array.IndexOf(layers, layerName);
        // Built-in names such as Default give -1 here, unlike Unity, which gives their own numbers
        // (Default is 0).
        return i < 0 ? -1 : i + 8;
    }
}

public static class Physics
{
    // The nearest collider box on the mask's layers within maxDistance.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        float nearest = maxDistance;
        foreach (var c in Engine.All<Collider>())
            if ((layerMask >> c.gameObject.layer & 1) != 0 && c.Hit(ray, out float d) && d <= nearest)
            {
                nearest = d;
                hitInfo.transform = c.transform;
            }
        return hitInfo.transform != null;
    }
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
        Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
}

// Looks straight down: screen x runs along world x, screen y along world z, and orthographicSize
// is the world distance from the screen's middle to its top edge.
public class Camera : Component
{
    public float orthographicSize = 5;
    /// <summary>
    /// Returns the first active camera whatever its tag, unlike Unity, which looks for the
    /// MainCamera tag.
    /// </summary>
    public static Camera main => Engine.All<Camera>().FirstOrDefault();
    public Ray ScreenPointToRay(Vector3 pos)
    {
        float unit = 2 * orthographicSize / Screen.height;
        var p = transform.position;
        return new Ray(new(p.x + (pos.x - Screen.width / 2f) * unit, p.y, p.z + (pos.y - Screen.height / 2f) * unit), Vector3.down);
    }
}

/// <summary>
/// Fixed at 1920 by 1080 here, unlike Unity, which reports the real window size.
/// </summary>
public static class Screen { public static readonly int width = 1920, height = 1080; }

// The player's input: the example and the tests set it; Down, Up and key presses last one frame.
public static class Input
{
    public static Vector3 mousePosition;
    static bool held, pressed, released;
    static readonly HashSet<KeyCode> keys = new();

    public static void SetMouseButton(bool down)
    {
        if (down == held) return;
        held = down;
        if (down) pressed = true; else released = true;
    }
    public static void PressKey(KeyCode key) => keys.Add(key);
    /// <summary>
    /// Only button 0 ever reads true here; Unity also reports buttons 1 and 2.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetMouseButtonUp(int button) => button == 0 && released;
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    internal static void EndFrame()
    {
        pressed = released = false;
        keys.Clear();
    }
}

/// <summary>
/// A fixed 1/60 second here, unlike Unity, which gives the measured length of the last frame.
/// </summary>
public static class Time { public static float deltaTime => 1f / 60; }
public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
public static class Application
{
    public static bool hasQuit { get; internal set; }
    public static void Quit() => hasQuit = true;
}

// The frame loop that Unity runs, one call a frame.
public static class Engine
{
    public static readonly List<GameObject> objects = new();
    static HashSet<(Collider, Collider)> touching = new();

    internal static List<T> All<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

    public static void NewScene()
    {
        objects.Clear();
        touching.Clear();
        DG.Tweening.Tween.running.Clear();
        Input.SetMouseButton(false);
        Input.EndFrame();
        Application.hasQuit = false;
    }

    public static void Frame()
    {
        var behaviours = All<MonoBehaviour>();
        foreach (var b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            b.Send("Start");
        }
        foreach (var b in behaviours) b.Send("Update");
        DG.Tweening.Tween.Step(Time.deltaTime);

        var colliders = All<Collider>();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                // Any overlap with a trigger counts here, unlike Unity, which sends trigger
                // messages only when at least one of the two has a Rigidbody.
                if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b.transform.position, b.size)) now.Add((a, b));
            }
        foreach (var pair in now.Except(touching)) Trigger("OnTriggerEnter", pair);
        foreach (var pair in touching.Except(now)) Trigger("OnTriggerExit", pair);
        touching = now;
        Input.EndFrame();
    }

    static void Trigger(string message, (Collider a, Collider b) pair)
    {
        foreach (var m in pair.a.gameObject.components.OfType<MonoBehaviour>()) m.Send(message, pair.b);
        foreach (var m in pair.b.gameObject.components.OfType<MonoBehaviour>()) m.Send(message, pair.a);
    }
}
