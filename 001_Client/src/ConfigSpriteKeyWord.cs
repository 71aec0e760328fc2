 
/// <summary>
/// 关键词表
/// </summary>
public class ConfigSpriteKeyWord : ConfigBase
{
    /// <summary>
    /// 0表示默认无，1表示属性
    /// </summary>
    public int typeid;

    /// <summary>
    /// 关键词
    /// </summary>
    public string KeyWord;

    /// <summary>
    /// 替换的图集名字
    /// </summary>
    public string AtlasName;

    /// <summary>
    /// 替换的SpriteName
    /// </summary>
    public string SpriteName;
}
