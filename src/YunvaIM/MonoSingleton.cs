/*
 * Gives each derived component type one shared instance. The getter reuses an existing scene
 * object of that type, or else creates a new GameObject, and it calls Init only on an object it
 * created itself.
 */
using UnityEngine;


namespace YunvaIM
{
    /// <summary>
    /// 单例（不使用Unity提供的单例生命周期管理，需自行管理其生命周期)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        public static T instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType(typeof(T)) as T;

                    
                    if (m_Instance == null)
                    {
                        m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                        m_Instance.Init();
                    }
                }
                return m_Instance;
            }
        }

        void Awake()
        {
            if (m_Instance == null)
            {
                // An instance whose Awake runs first claims the slot; later instances leave it as
                // is, and Init is not called for them.
                m_Instance = this as T;
            }
        }

        public void Create()
        {

        }

        // 初始化
        public virtual void Init()
        {

        }

        private void OnApplicationQuit()
        {
            // Clears the slot at quit, so a later read does not return an object from the ended
            // session.
            m_Instance = null;
        }

        private static T m_Instance;
    } 
}
