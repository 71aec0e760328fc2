using System;

/// <summary>
/// Quiz reward strings, one for the full set and one for the extra reward.
/// </summary>
public class ConfigQuizzesAwards : ConfigBase
{
    /// <summary>
    /// 答对各种情况下的全操奖励
    /// </summary>
    public String item1;

    /// <summary>
    /// 答对各种情况下的额外奖励
    /// </summary>
    public String item2;

}
