using System;

/// <summary>
/// Property definition. valueRatio applies only when the property is a root property.
/// </summary>
public class ConfigProperty : ConfigBase
{
    #region PropertyConfig         

    /// <summary>
    /// 英文属性名（代码中使用）
    /// </summary>
    public String eName;

    /// <summary>
    /// 中文属性名
    /// </summary>
    public String cName;

    /// <summary>
    /// 缩写
    /// </summary>
    public String shortName;

    /// <summary>
    /// 是否为根属性
    /// </summary>
    public bool isBasePro;

    /// <summary>
    /// 根属性对于父属性的转换比例
    /// </summary>
    public float valueRatio;

    /// <summary>
    /// 描述（需要解释属性含义时使用）
    /// </summary>
    public string proDesc;

    /// <summary>
    /// 图标（需要解释属性含义时使用）
    /// </summary>
    public string icon;


    /// <summary>
    ///  UI属性颜色
    /// </summary>
    public string color;


    #endregion
}
