/// <summary>
/// Lazily created singleton; every BaseSdk&lt;X&gt; holds its own instance of X, made with new X()
/// on first use of Instance.
/// </summary>
public class BaseSdk<T> where T : new()
{
    private static T instance;
    protected BaseSdk() { }
    private static readonly object _lock = new object();
    /// <summary>
    /// Only checks for an instance and never creates one.
    /// </summary>
    public static bool Exists
    {
        get { return instance != null; }
    }
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    // Checked again inside the lock so two threads racing past the first check
                    // still create one instance.
                    if (instance == null)
                    {
                        instance = new T();
                    }
                }
            }
            return instance;
        }
    }
}
