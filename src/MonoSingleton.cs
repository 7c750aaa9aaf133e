/*
 * A generic base class that gives each subclass T one shared instance. inst finds an existing T in
 * the scene or, if none is found, creates a new GameObject named after T that carries it.
 * inst_noneCreate only searches and may return null. The base Awake stores the first instance and
 * destroys the GameObject of any later duplicate.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T _instance;

    public static T inst
    {
        get
        {
            if (_instance == null)
            {
                _instance = (FindObjectOfType(typeof(T)) as T);
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }

            return _instance;
        }
    }

    public static T inst_noneCreate
    {
        get
        {
            if (_instance == null)
            {
                _instance = (FindObjectOfType(typeof(T)) as T);
            }

            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = (this as T);
            return;
        }
        else if (_instance != (this as T))
        {
            Object.DestroyImmediate(gameObject);
            return;
        }
    }
}
