/// <summary>
/// Gold factor for quiz rewards.
/// </summary>
public class ConfigQuizzesAwardsGold : ConfigBase
{
    /// <summary>
    /// 答对各种情况下的全操奖励
    /// </summary>
    public float xf;

}
