// Stand-in for Unity's devices, not a renderer: input set by the start or a test, a 640x480 GUI
// screen that can be saved as PPM, Color32 textures, a webcam that reads the PPM file named by
// WEBCAM, an orthographic camera and PlayerPrefs in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine;

public enum TouchPhase { Began, Moved, Stationary }

public struct Touch
{
    public Vector2 position;
    public TouchPhase phase;
}

public static class Input
{
    public static bool mouseHeld;
    public static Vector3 mousePosition;
    public static Touch? touch;

    public static int touchCount => touch == null ? 0 : 1;
    public static Touch GetTouch(int index) => touch.Value;
    public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
}

public static class Screen
{
    public const int width = 640, height = 480;
}

public enum ScaleMode { ScaleToFit }

public static class GUI
{
    /// <summary>Rows from the top.</summary>
    public static Color32[] screen = new Color32[Screen.width * Screen.height];

    /// <summary>Unscaled, clipped to the rect and the screen.</summary>
    public static void DrawTexture(Rect rect, Texture texture, ScaleMode scaleMode)
    {
        for (int y = 0; y < Math.Min(texture.height, rect.height) && rect.y + y < Screen.height; y++)
            for (int x = 0; x < Math.Min(texture.width, rect.width) && rect.x + x < Screen.width; x++)
                screen[((int)rect.y + y) * Screen.width + (int)rect.x + x] = texture.pixels[y * texture.width + x];
    }

    public static string TextField(Rect rect, string text) => text;

    public static void SaveScreen(string path)
    {
        var header = Encoding.ASCII.GetBytes($"P6\n{Screen.width} {Screen.height}\n255\n");
        File.WriteAllBytes(path, header.Concat(screen.SelectMany(p => new[] { p.r, p.g, p.b })).ToArray());
    }
}

public class Texture
{
    public int width, height;
    public Color32[] pixels;
}

public class Texture2D : Texture
{
    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
        pixels = new Color32[width * height];
    }

    public void SetPixels32(Color32[] colors) => pixels = colors;
    public void Apply() { }
}

/// <summary>The camera device: from Play a blank 16x16 placeholder, as Unity's, until its first frame
/// arrives on the next engine frame: the frame in the PPM file named by WEBCAM, else a blank 640x480 one.</summary>
public class WebCamTexture : Texture
{
    static readonly List<WebCamTexture> starting = new List<WebCamTexture>();
    public int requestedWidth, requestedHeight;

    public void Play()
    {
        width = height = 16;
        pixels = new Color32[width * height];
        starting.Add(this);
    }

    /// <summary>The first frame of each camera played since the last engine frame.</summary>
    internal static void Arrive()
    {
        starting.ForEach(camera => camera.Read());
        starting.Clear();
    }

    void Read()
    {
        string path = Environment.GetEnvironmentVariable("WEBCAM");
        byte[] data = path == null ? new byte[0] : File.ReadAllBytes(path);
        var header = Regex.Match(Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 64)), @"^P6\s+(\d+)\s+(\d+)\s+\d+\s");
        width = header.Success ? int.Parse(header.Groups[1].Value) : 640;
        height = header.Success ? int.Parse(header.Groups[2].Value) : 480;
        pixels = new Color32[width * height];
        for (int i = 0, at = header.Length; at + 2 < data.Length && i < pixels.Length; i++, at += 3)
            pixels[i] = new Color32(data[at], data[at + 1], data[at + 2], 255);
    }

    public void Pause() { }
    public void Stop() { }
    public Color32[] GetPixels32() => pixels;
}

/// <summary>Orthographic, 5 world units from the centre to the top edge, centred on its object.</summary>
public class Camera : Component
{
    const float unitsPerPixel = 2 * 5f / Screen.height;

    public static Camera main => Engine.Find<Camera>();

    public Vector3 ScreenToWorldPoint(Vector3 p)
    {
        return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unitsPerPixel, transform.position.y + (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
    }

    public Vector3 WorldToViewportPoint(Vector3 p)
    {
        return new Vector3((p.x - transform.position.x) / unitsPerPixel / Screen.width + 0.5f, (p.y - transform.position.y) / unitsPerPixel / Screen.height + 0.5f, p.z);
    }
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetFloat(string key, float value) => values[key] = value;
    public static int GetInt(string key) => values.TryGetValue(key, out var value) ? (int)value : 0;
    public static float GetFloat(string key) => values.TryGetValue(key, out var value) ? (float)value : 0;
}
