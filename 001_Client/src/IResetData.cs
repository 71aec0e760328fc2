/// <summary>
/// Contract for a type that can reset its own data.
/// </summary>
public interface IResetData
{
    void ResetData();
}
