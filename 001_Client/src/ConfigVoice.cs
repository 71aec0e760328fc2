/// <summary>
/// 音音效配置表
/// </summary>
public class ConfigVoice : ConfigBase
{
    /// <summary>
    /// 角色ID
    /// </summary>
    public int charId;
    /// <summary>
    /// 冷却时间类型
    /// </summary>
    public string cdType;
    /// <summary>
    /// 冷却时间 (单位：秒)
    /// </summary>
    public float cd;
    /// <summary>
    /// 概率，此概率只有角色移动中触发，因为移动触发为每秒执行一次，且每次循环都会执行概率算法，所以需要概率算法分散
    /// </summary>
    public float probability;
    /// <summary>
    /// 条件
    /// </summary>
    public string condition;
    /// <summary>
    /// 音效名词
    /// </summary>
    public string clipName;
    /// <summary>
    /// 飙字内容
    /// </summary>
    public string content;
}
