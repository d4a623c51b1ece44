using UnityEngine;

/// <summary>
/// Base of the app's managers. Instance finds the scene object of type T, or creates one on a new
/// object, and keeps it across scene loads. Init is left to the program to call.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T s_Instance;

    public static T Instance
    {
        get
        {
            // Unity's == is true for a destroyed object, so a destroyed instance is looked up again.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<T>();
                if (s_Instance == null)
                {
                    s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                DontDestroyOnLoad(s_Instance.gameObject);
            }
            return s_Instance;
        }
    }

    //-----------------------------------------------------------------------
    public virtual void Init()
    {
    }
}
