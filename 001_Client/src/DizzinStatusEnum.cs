//状态值
public static class DizzinStatusEnum
{
    /// <summary>
    /// State constants stored as ints.
    /// </summary>
    public const int NaN = 0;       //无效状态
    public const int Dizzing = 1;   //短暂晃动
    public const int DizSlow = 2;   //晃晃减速
}
