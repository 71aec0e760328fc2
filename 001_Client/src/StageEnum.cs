/// <summary>
/// Stage types set by hand: the first (tutorial) match runs as a net match, StageType 1, so its
/// finish reaches SingleMatchDataManager.OnFirstMatchOver.
/// </summary>
public enum StageEnum
{
    Guide = RaceType.NetMatch,
}
