/// <summary>
/// Commands of PanelStage.StartCount, the race clock: reset, start, stop.
/// </summary>
public enum CountType
{
    COUNT_RESET = 0,
    COUNT_START = 1,
    COUNT_STOP = 2,
}
