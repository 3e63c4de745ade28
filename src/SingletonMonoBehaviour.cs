using UnityEngine;

/// <summary>
/// Base of the managers: one live instance per type, reached through Instance; Init runs from Awake.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this as T;
        Init();
    }

    protected virtual void Init()
    {
    }
}
