/// <summary>
/// 媒体礼包
/// </summary>
public class ConfigMediaGifts : ConfigBase
{
    /// <summary>
    /// 礼包类型
    /// </summary>
    public int type;

    /// <summary>
    /// 传给服务器的生成唯一礼包码的URL链接
    /// </summary>
    public string url;

    /// <summary>
    /// 通用奖励类
    /// </summary>
    public int[] awards;

}
