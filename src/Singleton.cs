using UnityEngine;

/// <summary>
/// Base of the scene managers: the object registers itself in Awake and is reached through
/// Instance from anywhere.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// The registered object; before its Awake, the first live one in the scene. Never creates one.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
            }
            return instance;
        }
    }

    /// <summary>
    /// True when an instance is registered; unlike Instance it neither searches nor creates.
    /// </summary>
    public static bool HasInstance
    {
        get { return instance != null; }
    }

    /// <summary>
    /// Registers this object. The first one runs OnInstanceInit; one that replaces a live instance
    /// runs OnInstanceReset and then InitSecondStage. The hooks may call base.Awake again, which
    /// then returns at once because the object is already registered.
    /// </summary>
    protected virtual void Awake()
    {
        if (instance == this)
        {
            return;
        }
        bool replacing = instance != null;
        instance = this as T;
        if (replacing)
        {
            OnInstanceReset();
            InitSecondStage();
        }
        else
        {
            OnInstanceInit();
        }
    }

    protected virtual void OnInstanceInit()
    {
    }

    protected virtual void OnInstanceReset()
    {
    }

    protected virtual void InitSecondStage()
    {
    }
}
