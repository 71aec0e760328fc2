#region
using Client;

#endregion

/// <summary>
/// Colour keys. The numbers are not in declaration order and some are set explicitly, so a new
/// entry needs a value that is not yet taken, unless it names the same key (Transparent is None).
/// </summary>
public enum ColorEnum
{
    None = 0,
    /// <summary>
    /// No colour: what RoleControl.CheckColor gives when its ray hits no coloured track.
    /// </summary>
    Transparent = None,
    White = 1,
    Blue = 2,
    Purple = 3,
    Orange = 4,
    Red = 5,
    LitRed = 22,
    Green = 15,
    LightGreen = 6,
    BrightGreen = 23,
    Yellow = 7,
    LightYellow = 8,
    Brown = 16,
    Tan = 17,
    NiggerBrown = 18,
    SkyBlue = 19,
    GreyBlue = 20,
    Golden = 21,


    /// <summary>
    /// Values 9 and 11 to 14 fall between the basic colours; keep them as they are when adding
    /// colours.
    /// </summary>
    Grey = 9,//拍卖物品颜色特殊处理

    ChatSystem = 11,//聊天频道类型
    ChatClan = 12,
    ChatPrivate = 13,
    ChatKeyWord = 14,
    
    //文字色
    GrayColor = 200,//灰色
    PlayerNameColor = 201,//玩家名字色
    MonsterNameColor1 = 202,//怪物名字1色
    MonsterNameColor2 = 203,//怪物名字2色
    MonsterNameColor3 = 204,//怪物名字3色
    

    NormalText = 100,//常规文本
    NormalText2 = 101,//常规文本2
    PopupViewNormalText1 = 105,//弹窗常规文本
    PopupViewNormalText2 = 106,//弹窗常规文本2

    AlertText = 110,//提醒文本

    GrownUpText = 120,//升级，成就文本

    EquipTextLv1 = 121,//装备评级颜色Lv1
    EquipTextLv2 = 122,//装备评级颜色Lv2
    EquipTextLv3 = 123,//装备评级颜色Lv3
    EquipTextLv4 = 124,//装备评级颜色Lv4
    EquipTextLv5 = 125,//装备评级颜色Lv5

    TabNameColor = 1000,//页签


    TitleText = 1010,//标题字
    
    ButtonText = 1020,//按钮的文本

    TypeBtnText = 1030,//类型按钮的文本
    TypeBtnOutline = 1031,//类型按钮的外框


    EditBoxText = 1040,//输入字
    EditBoxText2 = 1041,//输入字2

    
    NumText = 1050, //数字文本

    ItemRenderName = 1060, //物品列表名字
    ItemRenderNum = 1061, //物品列表数量
}
