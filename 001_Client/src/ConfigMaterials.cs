using System;

/// <summary>
/// Material item with an added cost in bound copper.
/// </summary>
[Serializable]
public class ConfigMaterials : BaseItemVo
{   
    /// <summary>
    /// 绑定铜钱花费
    /// </summary>
    public int costBindGold;
}
