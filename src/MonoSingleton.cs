/*
 * Two lazily created generic singletons: one for components living on their own persistent
 * GameObject, one for plain classes built with new().
 */
using UnityEngine;

/// <summary>  
/// 挂到物体上的单例  
/// </summary>  
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            // This is also true after the component is destroyed, so a new GameObject named after
            // T is built.
            if (_instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<T>();
            }
            return _instance;
        }
    }
}

/// <summary>  
/// 单例模式  
/// </summary>  
public class SingletonNormal<T> where T : class, new()
{
    private static T _instance;
    private static readonly object locker = new object();

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // 确保单例
                lock (locker)
                {
                    // Rechecked under the lock so two threads that both saw null build only one T.
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }
            }
            return _instance;
        }
    }
}
