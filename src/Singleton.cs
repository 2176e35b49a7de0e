using UnityEngine;

/// <summary>
/// Base of the managers: Instance is the one in the scene, made on a new GameObject when there is none.
/// Subclasses keep a protected constructor so only AddComponent makes them.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
