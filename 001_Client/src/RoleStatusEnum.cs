/// <summary>
/// Role states: NaN is 0xFF, movement states use 0 to 9, and round states such as ready, win and
/// Dead use 101 to 108.
/// </summary>
public enum RoleStatusEnum
{
    NaN = 0xFF,             //无效状态

    Idle = 0,
    Run = 1,
    jump_rise = 2,
    jump_fall = 3,
    jump_air = 4,
    roll = 5,

    turn_left = 6,
    turn_right = 7,
    ground_turn_left = 8,
    ground_turn_right = 9,

    ready = 101,            //准备 
    greet = 102,
    win = 103,
    lose = 104,
    Jump = 105,
    Dead = 106,
    Dizziness = 107,
    StageOver = 108,
}
