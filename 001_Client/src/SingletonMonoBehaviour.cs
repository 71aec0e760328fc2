using UnityEngine;

/// <summary>
/// One component of type T at a time: Awake registers it as Instance and runs InitComponent at
/// once, OnDestroy clears it. A subclass that declares Awake or OnDestroy overrides them and calls
/// the base.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// A destroyed instance compares equal to null, so it no longer exists.
    /// </summary>
    public static bool Exists
    {
        get { return _instance != null; }
    }

    /// <summary>
    /// Exists and its object is active in the hierarchy (the panel is shown).
    /// </summary>
    public static bool Active
    {
        get { return Exists && _instance.gameObject.activeInHierarchy; }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
        InitComponent();
    }

    protected virtual void InitComponent()
    {
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
