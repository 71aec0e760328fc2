/// <summary>
/// Preview target given as a type and an id.
/// </summary>
public class ConfigPreview : ConfigBase
{
    /// <summary>
    /// 预览类型
    /// </summary>
    public int previewType;
    /// <summary>
    /// 预览ID
    /// </summary>
    public int previewId;

}
