// Stand-in for Unity's engine: the values, input, time and log that the scripts in src/ use.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public static class Mathf
{
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Random
{
    private static readonly System.Random generator = new System.Random();

    public static int Range(int min, int max) => generator.Next(min, max);
}

public enum KeyCode
{
    LeftArrow, RightArrow, UpArrow, DownArrow, A, D, S, W
}

public static class Input
{
    /// <summary>
    /// Set by the host for one frame: the keys that went down in it, and the keys held.
    /// </summary>
    public static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    public static bool GetKey(KeyCode key) => held.Contains(key);
}

public static class Time
{
    /// <summary>
    /// The time of the current frame, set by the host before it runs the frame.
    /// </summary>
    public static float time { get; set; }
}

public static class Application
{
    public static int targetFrameRate { get; set; } = -1;
}

public static class Debug
{
    /// <summary>
    /// A line on standard error, which stands for Unity's player log.
    /// </summary>
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public class SerializeField : Attribute
{
}
