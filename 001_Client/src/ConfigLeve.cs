using System;

/// <summary>
/// Experience needed per level for the character and for the fairy.
/// </summary>
public class ConfigLeve : ConfigBase
{
    /// <summary>
    /// 角色经验
    /// </summary>
    public Int32 Exp;
    
    /// <summary>
    /// 仙灵经验
    /// </summary>
    public Int32 FairyExp;
    
}
