
/// <summary>
/// BUFF表
/// </summary>
public class ConfigBuffer : ConfigBase
{
    /// <summary>
    /// BUFF图标
    /// </summary>
    public string Icon;

    /// <summary>
    /// BUFF名称
    /// </summary>
    public string BuffName;

    /// <summary>
    /// 开始逻辑
    /// </summary>
    public string BufferStart;

    /// <summary>
    /// 过程逻辑
    /// </summary>
    public string BufferProcess;

    /// <summary>
    /// 结果逻辑
    /// </summary>
    public string BufferEnd;
}
