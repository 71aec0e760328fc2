/// <summary>
/// What RoleControl.CheckColor probes: GROUND casts down and then sideways for the track under the
/// runner, ACTION casts a short ray up for a surface touched in a jump.
/// </summary>
public static class GlobalColliderType
{
    public const int GROUND = 0;
    public const int ACTION = 1;
}
