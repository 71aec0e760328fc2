using UnityEngine;

/// <summary>
/// A SingletonMonoBehaviour that makes its own object, named after T and kept across scene loads,
/// on the first use of Instance.
/// </summary>
public class SingletonSpawningMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    public new static T Instance
    {
        get
        {
            if (!Exists)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                go.AddComponent<T>();
            }
            return SingletonMonoBehaviour<T>.Instance;
        }
    }
}
