/// <summary>
/// A runner's colour, and the colour of the track a ray hits: 0 none, 1 yellow, 2 red.
/// </summary>
public enum ColorStatus
{
    Null = 0,
    Yellow = 1,
    Red = 2,
}
