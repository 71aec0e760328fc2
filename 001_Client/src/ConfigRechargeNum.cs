/// <summary>
/// Recharge tier. coust is real money and the diamond fields describe what is granted.
/// </summary>
public class ConfigRechargeNum : ConfigBase
{
    /// <summary>
    /// 花费真实人名币
    /// </summary>
    public int coust;
    /// <summary>
    /// 首充钻石基础额度 
    /// </summary>
    public string diamonds;


    /// <summary>
    /// 首充前赠送钻石
    /// </summary>
    public int included;
    /// <summary>
    /// 次充赠送
    /// </summary>
    public int secondInc;
    /// <summary>
    /// 背景的样式
    /// </summary>
    public int bgType;
    /// <summary>
    /// 赠送样式
    /// </summary>
    public int includedType;
    /// <summary>
    /// 标题样式
    /// </summary>
    public int titleType;
    /// <summary>
    /// 标题描述 ，数量
    /// </summary>
    public string title;
    /// <summary>
    /// 单笔获得多少钻石
    /// </summary>
    public int diamond;

    /// <summary>
    /// 典藏为4，暗夜银装为1的后续，IOS包为0
    /// </summary>
    public int Type;
    /// <summary>
    /// 充值组选择
    /// </summary>
    public int DiamondPic = 0;
    /// <summary>
    /// 是否第一次显示双倍
    /// </summary>
    public bool ShowFirstOrNOT=true;
}
