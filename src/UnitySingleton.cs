using UnityEngine;

/// <summary>
/// Scene-independent singleton: Instance finds the existing component or creates an object named
/// after T, and keeps it across scene loads. Subclasses declare their own Awake, so nothing here
/// relies on one.
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : Component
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
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
