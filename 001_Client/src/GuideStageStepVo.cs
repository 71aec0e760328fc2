/// <summary>
/// One stage guide step: the input code that advances it and the name of its effect.
/// </summary>
public class GuideStageStepVo
{
    public int InputKey;
    public string Effect;
}
