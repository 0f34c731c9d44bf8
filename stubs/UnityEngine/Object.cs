// Stand-in for Unity's engine: the objects, components and transforms that the scripts in src/ use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine;

public class Object
{
    internal bool dying, destroyed;

    /// <summary>
    /// A destroyed object equals null.
    /// </summary>
    public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    private static bool Alive(Object o) => (object)o != null && !o.destroyed;

    /// <summary>
    /// Carried out at the end of the frame, children included; until then no Start or Update.
    /// </summary>
    public static void Destroy(Object obj)
    {
        obj.dying = true;
        Player.dying.Add(obj);
    }

    /// <summary>
    /// Clones the object with its children and components, fields included; placed at position, the
    /// clone gets its Start in the next frame.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = Clone(original);
        clone.transform.position = position;
        return clone;
    }

    private static GameObject Clone(GameObject original)
    {
        var clone = new GameObject();
        clone.transform.local = original.transform.local;
        foreach (Component c in original.components.Skip(1))
        {
            var copy = (Component)c.MemberwiseClone();
            copy.gameObject = clone;
            clone.components.Add(copy);
        }
        foreach (Transform child in original.transform)
        {
            Clone(child.gameObject).transform.parent = clone.transform;
        }
        return clone;
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        var found = new List<T>();
        Player.roots.ForEach(root => Collect(root, found));
        return found.ToArray();
    }

    private static void Collect<T>(GameObject go, List<T> found)
    {
        found.AddRange(go.components.OfType<T>());
        foreach (Transform child in go.transform)
        {
            Collect(child.gameObject, found);
        }
    }

    internal static void Kill(Object o)
    {
        o.destroyed = true;
        if (o is GameObject go)
        {
            go.components.ForEach(c => c.destroyed = true);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            Player.roots.Remove(go);
            go.transform.parent?.children.Remove(go.transform);
        }
    }
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();

    public GameObject()
    {
        components.Add(new Transform { gameObject = this });
        Player.roots.Add(this);
    }

    public Transform transform => (Transform)components[0];

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;
}

/// <summary>
/// Turns about z alone, as the scripts do.
/// </summary>
public class Transform : Component, IEnumerable
{
    internal Vector3 local;
    internal List<Transform> children = new List<Transform>();
    private float angle;
    private Transform parentTransform;

    /// <summary>
    /// Set once, on a new object; the local position stays.
    /// </summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            value.children.Add(this);
            parentTransform = value;
            Player.roots.Remove(gameObject);
        }
    }

    public Vector3 position
    {
        get => parent == null ? local : parent.TransformPoint(local);
        set => local = parent == null ? value : Turn(value - parent.position, -parent.angle);
    }

    public Vector3 TransformPoint(Vector3 localPoint) => position + Turn(localPoint, angle);

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        position = point + Turn(position - point, angle * axis.z);
        this.angle += angle * axis.z;
    }

    private static Vector3 Turn(Vector3 v, float degrees)
    {
        double radians = degrees * Math.PI / 180;
        float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }

    public IEnumerator GetEnumerator() => children.GetEnumerator();
}

public class MonoBehaviour : Component
{
    public bool enabled { get; set; } = true;
    internal bool started;

    internal bool Waiting => dying || gameObject.dying;

    /// <summary>
    /// Calls Awake, Start or Update by name, private ones too.
    /// </summary>
    internal void Send(string message) => GetType()
        .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
}
