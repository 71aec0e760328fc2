/// <summary>
/// LinkUtil has no members. LinkConstant gathers the link type tags as string constants. All the
/// values are snake_case, but the field names do not share one casing, such as Go_TEAM for go_team.
/// </summary>
public class LinkUtil
{

}
public class LinkConstant
{
    public const string OPEN_RANK = "open_rank";
    public const string Link = "link";
    public const string ITEM = "item";
    public const string ROLE = "role";
    public const string OPEN_PANEL = "open_panel";
    public const string CHARGE = "charge";
    public const string FIRST_CHARGE = "first_charge";
    public const string Go_TEAM = "go_team";
    public const string OPEN_MAIL = "open_mail";
    public const string Stage = "stage";
    public const string MarketBuy = "market_buy";
    public const string Open_Shop = "open_shop";
    public const string Pet_Preview = "pet_preview";
    public const string JoinTeam = "join_team";//加入队伍
    public const string OpenFamily = "open_family";
    public const string ShowItem = "show_item";
    //组队界面中的链接跳转
    public const string GO_TO_POS = "go_to_pos";
}
