/// <summary>
/// Groups animation names as string constants; each constant's value is spelled exactly as its own
/// name.
/// </summary>
public static class AnimEnum
{
    public const string idle = "idle";
    public const string run = "run";
    public const string jump = "jump";
    public const string jump_air = "jump_air";
    public const string jump_rise = "jump_rise";
    public const string jump_fall = "jump_fall";
    public const string roll = "roll";
    public const string turn_left = "turn_left";
    public const string turn_right = "turn_right";
}
