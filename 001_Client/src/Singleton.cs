/// <summary>
/// Lazily created singleton of a plain class, also reached as T.Instance. The instance is the one
/// BaseSdk&lt;T&gt; holds, made with new T() on first use of Instance.
/// </summary>
public class Singleton<T> : BaseSdk<T> where T : new()
{
}
