/// <summary>
/// Collider name strings as constants, each value equal to its name.
/// </summary>
public static class ColliderEnum
{
    public const string FinishLine = "FinishLine";
    public const string DeadCollider = "DeadCollider";
}
