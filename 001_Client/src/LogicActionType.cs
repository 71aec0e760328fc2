/// <summary>
/// Input codes that the role states handle (FSMState.EventHandler); they are InputKeyCode's codes,
/// the ones RoleControl sends and receives.
/// </summary>
public static class LogicActionType
{
	public const int Jump = InputKeyCode.jump;
	public const int StopJump = InputKeyCode.releaseJump;
	public const int ChangeColor = InputKeyCode.changeColor;
	public const int SweepHit = InputKeyCode.speed;
}
