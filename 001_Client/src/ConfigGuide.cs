/// <summary>
/// Configuration row for one UI guide step, looked up by id in GuideDataManager and laid out on
/// screen by GuideTip.
/// </summary>
public class ConfigGuide : ConfigBase
{
    public string StepKey;
    public string StepValue;
    public string FinishValue;
    public string TargetPath;
    public string Tip;
    public int ImgPos;
    public float BgAlpha;
    public float TipOffsetX;
    public float TipOffsetY;
}
