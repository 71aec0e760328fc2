using System;

/// <summary>
/// Gift given for a friend invite.
/// </summary>
public class ConfigFriendsInvite : ConfigBase
{
    /// <summary>
    /// 礼物id
    /// </summary>
    public int Goods;
    /// <summary>
    /// 描述
    /// </summary>
    public String Describe;
    /// <summary>
    /// 礼物类型描述
    /// </summary>
    public String GiftType;
}
