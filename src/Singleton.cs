using UnityEngine;

// Generic Singleton
public class Singleton<T> : MonoBehaviour where T : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Shared per closed type T, so each subclass gets its own instance field.
    /// </summary>
    protected static T instance;

    // Consumer call this to retrieve instance
    public static T GetInstance
    {
        get
        {
            if (instance == null)
            {
                // Lazily found in the scene; returns null until an object of type T exists, and
                // once found it survives scene loads.
                instance = FindObjectOfType(typeof(T)) as T;

                // no instance in the scene yet
                if (instance == null)
                {
                    return null;
                }

                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    /// <summary>
    /// Checks to see if the protected variable instance is null or not.
    /// </summary>
    /// <returns>true if it is null, else false</returns>
    public bool isInstanceNull()
    {
        if (instance == null)
        {
            return true;
        }

        return false;
    }
}
