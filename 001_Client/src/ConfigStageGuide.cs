/// <summary>
/// Stage guide configuration row whose Option string, such as "ClickRight#ClickLeft", is expanded
/// once by InitGuideStep into an ordered Steps array. GuideManager walks that array with StepsIndex
/// and moves on only when the player's input matches the current step's InputKey. A token other
/// than the two click names still produces a step, but with InputKey 0 and a null Effect. A null
/// Option leaves Steps as it was.
/// </summary>
public class ConfigStageGuide : ConfigBase
{
    public string Text;
    public string Option;

    public float SlowRate;
    public float MaskAlpha;

    public int StepsIndex;
    public GuideStageStepVo[] Steps;

    public void InitGuideStep()
    {
        if (Option == null)
            return;
        string[] strs = Option.Split('#');
        int count = strs.Length;
        GuideStageStepVo[] vos = new GuideStageStepVo[count];
        for (int i = 0; i < count;i++ )
        {
            vos[i] = new GuideStageStepVo();
            if (strs[i] == GuideDataManager.ClickRight)
            {
                vos[i].InputKey = (int)Client.EnInput.ACTCLICKRIGHT;
                vos[i].Effect = GuideDataManager.ClickRight;
            }
            if (strs[i] == GuideDataManager.ClickLeft)
            {
                vos[i].InputKey = (int)Client.EnInput.ACTCLICKLEFT;
                vos[i].Effect = GuideDataManager.ClickLeft;
            }
        }
        Steps = vos;
    }
}
