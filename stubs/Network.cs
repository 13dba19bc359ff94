// Stand-in for Unity's legacy networking, not a game server: peers on this machine meet over TCP
// and nothing is copied between them. Every address leads to NETWORK_HOST, 127.0.0.1 when unset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace UnityEngine;

public struct NetworkPlayer
{
    public string ipAddress;
}

public static class Network
{
    static readonly string host = Environment.GetEnvironmentVariable("NETWORK_HOST") ?? "127.0.0.1";
    static TcpListener listener;
    static readonly List<TcpClient> sockets = new List<TcpClient>();

    public static bool isServer;
    public static NetworkPlayer player => new NetworkPlayer { ipAddress = host };

    /// <summary>
    /// Fixed false, unlike Unity, which checks the machine's own addresses.
    /// </summary>
    public static bool HavePublicAddress() => false;

    public static void InitializeServer(int connections, int port, bool useNat)
    {
        listener = new TcpListener(IPAddress.Parse(host), port);
        listener.Start(connections);
        isServer = true;
        Engine.Broadcast("OnServerInitialized");
    }

    public static void Connect(string ip, int port)
    {
        Debug.Log("Connecting to " + ip + ":" + port + " at " + host);
        try
        {
            sockets.Add(new TcpClient(host, port));
        }
        catch (SocketException e)
        {
            Debug.Log("Failed to connect: " + e.Message);
            return;
        }
        Engine.Broadcast("OnConnectedToServer");
    }

    /// <summary>Takes one waiting connection a frame.</summary>
    public static void Accept()
    {
        if (listener == null || !listener.Pending())
            return;
        sockets.Add(listener.AcceptTcpClient());
        Engine.Broadcast("OnPlayerConnected");
    }

    /// <summary>Copies the prefab into the scene; references to its own parts point at the copy's.</summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, int group)
    {
        var copy = new GameObject(prefab.name) { tag = prefab.tag };
        var copies = prefab.components.ToDictionary(c => (object)c, c => (object)c.Copy());
        copies[prefab] = copy;
        copy.components = prefab.components.Select(c => (Component)copies[c]).ToList();
        foreach (var component in copy.components)
            for (var type = component.GetType(); type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value != null && copies.TryGetValue(value, out var mine))
                        field.SetValue(component, mine);
                }
        copy.transform = (Transform)copies[prefab.transform];
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    /// <summary>
    /// Only drops the object from the scene. No OnDestroy is sent and no peer hears of it, unlike
    /// Unity's Network.Destroy.
    /// </summary>
    public static void Destroy(GameObject gameObject) => Engine.scene.Remove(gameObject);

    public static void Close()
    {
        listener?.Stop();
        listener = null;
        sockets.ForEach(s => s.Close());
        sockets.Clear();
        isServer = false;
    }
}
