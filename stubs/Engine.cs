// Stand-in for the Unity engine's scene and frame loop, not Unity itself: GameObjects and their
// components, messages sent by name through reflection, circle triggers, levels and quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine;

public class GameObject
{
    public string name, tag;
    public Transform transform;
    public List<Component> components = new List<Component>();

    /// <summary>A prefab stays out of the scene; only Network.Instantiate copies it in.</summary>
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        if (!prefab)
            Engine.scene.Add(this);
    }

    /// <summary>
    /// Sends no Awake or OnEnable here, unlike Unity, which calls both on AddComponent to an active
    /// object. This stub sends OnEnable just before Start, on the next Engine.Frame.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component
{
    public GameObject gameObject;
    internal bool started;

    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
    internal Component Copy() => (Component)MemberwiseClone();
}

public class MonoBehaviour : Component
{
    public static void print(object message) => Debug.Log(message);
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;

    public void Translate(float x, float y, float z) => position = new Vector3(position.x + x, position.y + y, position.z + z);

    public void Rotate(float x, float y, float z)
    {
        var angles = rotation.eulerAngles;
        rotation = Quaternion.Euler(angles.x + x, angles.y + y, angles.z + z);
    }
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    /// <summary>
    /// Fixed at 1/30 s, unlike Unity, where deltaTime is the measured length of the last frame.
    /// </summary>
    public static float deltaTime = 1 / 30f, time;
}

public static class Application
{
    /// <summary>Each level's builder, registered by the start.</summary>
    public static Dictionary<int, Action> levels = new Dictionary<int, Action>();

    /// <summary>
    /// Only runs the builder, leaving every existing object in the scene, unlike Unity, which
    /// destroys the current scene's objects first.
    /// </summary>
    public static void LoadLevel(int index) => levels[index]();
}

/// <summary>The stand-in's own loop.</summary>
public static class Engine
{
    public static List<GameObject> scene = new List<GameObject>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    public static T Find<T>() where T : class => scene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    public static void Send(Component component, string message, params object[] args)
    {
        try
        {
            component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.Log(e.InnerException);
        }
    }

    /// <summary>The components of those objects still in the scene when they are reached.</summary>
    static IEnumerable<Component> Live(List<GameObject> objects) => objects.Where(scene.Contains).SelectMany(o => o.components.ToList());

    public static void Broadcast(string message, params object[] args)
    {
        foreach (var component in Live(scene.ToList()))
            Send(component, message, args);
    }

    public static void Frame()
    {
        Network.Accept();
        WebCamTexture.Arrive();
        var objects = scene.ToList();
        foreach (var component in Live(objects).Where(c => !c.started))
        {
            component.started = true;
            Send(component, "OnEnable");
            Send(component, "Start");
        }
        foreach (var component in Live(objects))
            Send(component, "Update");
        Triggers();
        Array.Clear(GUI.screen, 0, GUI.screen.Length);
        foreach (var component in Live(objects))
            Send(component, "OnGUI");
        Time.time += Time.deltaTime;
        Thread.Sleep((int)(Time.deltaTime * 1000));
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            Frame();
    }

    /// <summary>Colliders are circles of radius 0.5; both objects hear of an overlap as it begins.</summary>
    static void Triggers()
    {
        var colliders = scene.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Vector3 a = colliders[i].transform.position, b = colliders[j].transform.position;
                // Any two colliders count, with no isTrigger flag or Rigidbody2D needed, unlike
                // Unity.
                if ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1)
                    now.Add((colliders[i], colliders[j]));
            }
        foreach (var (a, b) in now.Except(touching))
        {
            a.gameObject.components.ToList().ForEach(c => Send(c, "OnTriggerEnter2D", b));
            b.gameObject.components.ToList().ForEach(c => Send(c, "OnTriggerEnter2D", a));
        }
        touching = now;
    }

    public static void Quit()
    {
        Broadcast("OnApplicationQuit");
        foreach (var component in Live(scene.ToList()).Where(c => c.started))
            Send(component, "OnDestroy");
        Network.Close();
    }

    public static void Clear()
    {
        scene.Clear();
        touching.Clear();
        Input.mouseHeld = false;
        Input.touch = null;
    }
}
