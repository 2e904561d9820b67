// Stand-in for the Unity engine: the members that the scripts call, and Engine, which plays its frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// The rotation argument is ignored here, while Unity applies it to the clone.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = Clone(original, null);
        clone.transform.position = position;
        return clone;
    }

    public static GameObject Instantiate(GameObject original, Transform parent) => Clone(original, parent);

    // Copies the object with its components' fields and its children, each at its local position.
    static GameObject Clone(GameObject original, Transform parent)
    {
        // A clone keeps the original's name here, where Unity adds "(Clone)" to it.
        GameObject clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        clone.transform.SetParent(parent);
        clone.transform.localPosition = original.transform.localPosition;
        foreach (Component component in original.components.Skip(1))
        {
            clone.Attach(component.Copy());
        }
        foreach (Transform child in original.transform.children)
        {
            Clone(child.gameObject, clone.transform);
        }
        return clone;
    }

    // Carried out at the end of the first frame that reaches the time.
    public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Engine.time + t));

    public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only the flag changes. Unity would also call OnEnable or OnDisable on the object's
    /// behaviours.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        Attach(component);
        return component;
    }

    internal void Attach(Component component)
    {
        component.gameObject = this;
        components.Add(component);
    }

    public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component Copy() => (Component)MemberwiseClone();
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
}

public class Transform : Component
{
    public Vector3 localPosition;
    internal Transform parentTransform;
    internal List<Transform> children = new();

    public Vector3 position
    {
        // The world position is the parents' positions added up, with no rotation or scale, unlike
        // Unity's Transform.
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value - parentTransform.position;
    }

    // As in the engine, a new parent keeps the world position.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 world = position;
            SetParent(value);
            position = world;
        }
    }

    internal void SetParent(Transform value)
    {
        parentTransform?.children.Remove(this);
        parentTransform = value;
        value?.children.Add(this);
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];
}

public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        float dx = target.x - current.x;
        float dy = target.y - current.y;
        float distance = (float)System.Math.Sqrt(dx * dx + dy * dy);
        if (distance == 0 || distance <= maxDistanceDelta)
        {
            return target;
        }
        return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
    }

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public struct Quaternion
{
    public static readonly Quaternion identity = new Quaternion();
}

public static class Mathf
{
    public static float Abs(float f) => System.Math.Abs(f);

    public static float MoveTowards(float current, float target, float maxDelta)
    {
        if (Abs(target - current) <= maxDelta)
        {
            return target;
        }
        return current + System.Math.Sign(target - current) * maxDelta;
    }
}

public static class Random
{
    static System.Random random = new();

    public static int Range(int min, int max) => random.Next(min, max);

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    public static float deltaTime;
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// The example sets the finger: down or up, and where it is on the screen.
public static class Input
{
    public static bool fingerDown;
    public static Vector3 mousePosition;

    /// <summary>
    /// The button index is ignored, where Unity reports the given mouse button.
    /// </summary>
    public static bool GetMouseButton(int button) => fingerDown;
}

// One screen unit is one world unit.
public class Camera
{
    public static Camera main = new();

    public Vector3 ScreenToWorldPoint(Vector3 position) => position;
}

public static class Application
{
    /// <summary>
    /// Only OnApplicationQuit is called on active behaviours and the program goes on, while Unity
    /// also closes the player.
    /// </summary>
    public static void Quit()
    {
        foreach (MonoBehaviour behaviour in Engine.Live<MonoBehaviour>())
        {
            Engine.Call(behaviour, "OnApplicationQuit");
        }
    }
}

// Kept in a file in the working directory, so that they last from one run to the next.
public static class PlayerPrefs
{
    const string path = "PlayerPrefs.txt";
    static Dictionary<string, string> prefs;

    static Dictionary<string, string> Prefs => prefs ??= File.Exists(path)
        ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
        : new Dictionary<string, string>();

    public static bool HasKey(string key) => Prefs.ContainsKey(key);

    public static float GetFloat(string key) => HasKey(key) ? float.Parse(Prefs[key], CultureInfo.InvariantCulture) : 0f;

    /// <summary>
    /// Every set rewrites the whole file at once, where Unity holds changes in memory until
    /// PlayerPrefs.Save or the quit.
    /// </summary>
    public static void SetFloat(string key, float value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

    public static string GetString(string key) => HasKey(key) ? Prefs[key] : "";

    public static void SetString(string key, string value)
    {
        Prefs[key] = value;
        Save();
    }

    public static void DeleteAll()
    {
        Prefs.Clear();
        Save();
    }

    static void Save() => File.WriteAllLines(path, Prefs.Select(p => p.Key + "\t" + p.Value));
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public int sortingOrder;
}

public class TextMesh : Component
{
    public string text;
}

// A circle around the object's position.
public class Collider2D : Component
{
    public float radius = 0.5f;
}

public class Animator : Component
{
    public string lastTrigger;

    /// <summary>
    /// Only the trigger name is kept; no state machine runs, unlike Unity's Animator.
    /// </summary>
    public void SetTrigger(string name) => lastTrigger = name;
}

public class Animation : Component
{
    public string lastPlayed;

    public void Play(string animation) => lastPlayed = animation;
}

// The frame loop, over the objects active in the hierarchy.
public static class Engine
{
    internal static List<GameObject> objects = new();
    internal static List<(Object obj, double at)> destroys = new();
    internal static double time;
    static int frame;
    static List<(IEnumerator routine, int frame, double at)> routines = new();
    static HashSet<MonoBehaviour> awoken = new();
    static HashSet<MonoBehaviour> started = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Frame(float seconds)
    {
        frame++;
        time += seconds;
        Time.deltaTime = seconds;
        // Awake waits for the next frame here, while Unity calls it as soon as an active object is
        // created or instantiated.
        foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(awoken.Add))
        {
            Call(behaviour, "Awake");
        }
        foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(started.Add))
        {
            Call(behaviour, "Start");
        }
        Triggers();
        foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(started.Contains))
        {
            Call(behaviour, "Update");
        }
        var due = routines.FindAll(r => r.frame < frame && r.at <= time);
        routines.RemoveAll(due.Contains);
        foreach (var r in due)
        {
            Resume(r.routine);
        }
        var ripe = destroys.FindAll(d => d.at <= time);
        destroys.RemoveAll(ripe.Contains);
        foreach (var d in ripe)
        {
            if (d.obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (d.obj is GameObject gameObject)
            {
                // Its children go with it, as they are no longer active in the hierarchy.
                objects.Remove(gameObject);
                gameObject.SetActive(false);
                gameObject.transform.SetParent(null);
            }
        }
    }

    // A new scene: every object, coroutine and pending destroy is dropped.
    public static void Clear()
    {
        objects.Clear();
        destroys.Clear();
        routines.Clear();
        touching.Clear();
    }

    internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

    internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        behaviour.GetType().GetMethod(method, flags)?.Invoke(behaviour, args);
    }

    // Runs a coroutine to its next yield: null waits for the next frame, WaitForSeconds for its time.
    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((routine, frame, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
        }
    }

    static void Triggers()
    {
        List<Collider2D> colliders = Live<Collider2D>();
        HashSet<(Collider2D, Collider2D)> now = new();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i];
                Collider2D b = colliders[j];
                Vector3 d = a.transform.position - b.transform.position;
                // Any two overlapping circles raise OnTriggerEnter2D on both objects here. Unity
                // needs a trigger collider and a Rigidbody2D for it.
                if (d.x * d.x + d.y * d.y < (a.radius + b.radius) * (a.radius + b.radius) && now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    Enter(a, b);
                    Enter(b, a);
                }
            }
        }
        touching = now;
    }

    static void Enter(Collider2D self, Collider2D other)
    {
        foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
        {
            Call(behaviour, "OnTriggerEnter2D", other);
        }
    }
}
