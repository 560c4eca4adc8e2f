/*
 * Awake stores a T found in the scene as the static instance. Any later object whose Awake sees
 * another instance already set destroys its own game object.
 */
using UnityEngine;

/// <summary>
/// 场景内的单例，随场景销毁，一个场景中只能存在一个对象
/// </summary>
/// <typeparam name="T"></typeparam>
public class UnitySceneSingleton<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            // FindObjectOfType may return another active T, not necessarily this object.
            instance = FindObjectOfType<T>();
        }
    }
}
