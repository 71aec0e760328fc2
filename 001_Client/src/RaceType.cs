/// <summary>
/// StageSceneManager.StageType: -1 practice, 0 single (star stage), 1 net match.
/// </summary>
public enum RaceType
{
    Practice = -1,
    Single = 0,
    NetMatch = 1,
}
