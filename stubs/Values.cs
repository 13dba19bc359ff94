// Stand-in for Unity's value types and math: vectors, rotation, colours, rects, Mathf and Random.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    /// <summary>Zero for a zero vector.</summary>
    public Vector2 normalized
    {
        get
        {
            float length = (float)Math.Sqrt(x * x + y * y);
            return length > 1e-5f ? new Vector2(x / length, y / length) : new Vector2(0, 0);
        }
    }

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
}

/// <summary>Keeps the Euler angles it is made from.</summary>
public struct Quaternion
{
    public Vector3 eulerAngles;

    /// <summary>
    /// Keeps the angles as given, so eulerAngles can come back negative or above 360, unlike Unity,
    /// which reads them back in the range 0 to 360.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public struct Color32
{
    public byte r, g, b, a;

    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public struct Rect
{
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Mathf
{
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static float Round(float f) => (float)Math.Round(f);
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    /// <summary>Both ends included.</summary>
    public static float Range(float min, float max) => min + (max - min) * (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1));

    public static int Range(int min, int max) => random.Next(min, max);
}
