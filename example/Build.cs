using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the Unity editor does for a scene: makes GameObjects along a path, adds components and fills
/// their inspector fields by name.
/// </summary>
static class Build
{
    /// <summary>
    /// Returns the object at "a/b/c" under parent (or at the scene root), making each missing step.
    /// </summary>
    public static GameObject Obj(string path, Transform parent = null)
    {
        GameObject go = null;
        foreach (string name in path.Split('/'))
        {
            Transform found = parent != null ? parent.Find(name) : (GameObject.Find(name) != null ? GameObject.Find(name).transform : null);
            if (found != null && (parent != null || found.parent == null))
            {
                go = found.gameObject;
            }
            else
            {
                go = new GameObject(name);
                if (parent != null) go.transform.parent = parent;
            }
            parent = go.transform;
        }
        return go;
    }

    /// <summary>
    /// Adds T to go and sets the given fields, as pairs of name and value.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.GetComponent<T>();
        if (c == null) c = go.AddComponent<T>();
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            Set(c, (string)fields[i], fields[i + 1]);
        }
        return c;
    }

    /// <summary>
    /// Sets a field or property of any access, declared on the type or a base type.
    /// </summary>
    public static void Set(object target, string name, object value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
            PropertyInfo p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }
}
