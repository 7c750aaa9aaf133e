using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the Unity editor does for a scene: makes GameObjects along a path, adds components and fills
/// their inspector fields by name. The scenes use these builders without the class name.
/// </summary>
public static class Build
{
    /// <summary>
    /// Returns the object at "a/b/c" under parent (or at the scene root), making each missing step,
    /// and places it at (x, y) in its parent.
    /// </summary>
    public static GameObject Obj(string path, Transform parent = null, float x = 0, float y = 0)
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
        go.transform.localPosition = new Vector3(x, y, 0);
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
    /// Adds T to the object at path under parent and sets the given fields.
    /// </summary>
    public static T Add<T>(string path, Transform parent, params object[] fields) where T : Component
    {
        return Add<T>(Obj(path, parent), fields);
    }

    public static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    public static UILabel Label(string path, Transform parent, string text = "") { return Add<UILabel>(path, parent, "text", text); }

    public static UISprite Sprite(string path, Transform parent, string name = null) { return Add<UISprite>(path, parent, "spriteName", name); }

    public static UIEventListener Button(string path, Transform parent, UIEventListener.VoidDelegate onClick = null)
    {
        return Add<UIEventListener>(path, parent, "onClick", onClick);
    }

    /// <summary>
    /// A tween that waits to be played, calling onFinished at its end.
    /// </summary>
    public static T Tween<T>(GameObject go, float duration, Action onFinished = null) where T : UITweener
    {
        T tween = Add<T>(go, "duration", duration);
        tween.enabled = false;
        if (onFinished != null) tween.onFinished.Add(onFinished);
        return tween;
    }

    /// <summary>
    /// A private static string array of a game class, as it stands (the ids that rows and prefabs are typed by).
    /// </summary>
    public static string[] Ids(Type type, string field)
    {
        return (string[])type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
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
