/*
 * Generic base that keeps one component of type T alive across scene loads and exposes it through
 * Instance, which stays null until such an object wakes.
 */
using UnityEngine;

/// <summary>
/// 整个生命周期中都生存的单例，一个游戏场景中只能存在一个对象
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonMonoAllScene<T> : MonoBehaviour where T : Component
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
        if( instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = FindObjectOfType<T>();
        }
        DontDestroyOnLoad(gameObject);
    }
}
