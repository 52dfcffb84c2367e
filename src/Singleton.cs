/*
 * Component singleton that first reuses any T already in the loaded scenes and only creates a new
 * GameObject when none is found.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance = null;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(T)) as T;

            if (instance == null)
            {
                GameObject obj = new GameObject(typeof(T).ToString());

                instance = obj.AddComponent<T>();
            }
            // In the editor outside play mode the component is destroyed again and the getter
            // returns null.
            if (Application.isEditor && !Application.isPlaying)
            {
                Destroy(instance);
                instance = null;
            }

            return instance;
        }
    }

    protected void RemoveInstance()
    {
        Destroy(instance);
        instance = null;
    }

    public static bool exists
    {
        get { return (instance != null); }
        set { }
    }
}
