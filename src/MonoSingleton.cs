using UnityEngine;

/// <summary>
/// One shared instance of a manager: the existing one, else a new GameObject named after T carrying T.
/// init() runs once, before anything else uses the instance.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;
    private bool isInit;

    public static bool isInstanceReady
    {
        get { return instance != null; }
    }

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
                instance.RunInit();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        RunInit();
    }

    private void RunInit()
    {
        if (!isInit)
        {
            isInit = true;
            init();
        }
    }

    protected virtual void init()
    {
    }
}
