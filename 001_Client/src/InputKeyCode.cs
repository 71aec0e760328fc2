/// <summary>
/// Integer input codes; None is 255, outside the zero-to-five range of actions.
/// </summary>
public static class InputKeyCode
{
	public const int None = 255;
	public const int idle = 0;
	public const int run = 1;
	public const int jump = 2;
	public const int releaseJump = 3;
	public const int changeColor = 4;
	public const int speed = 5;
}
