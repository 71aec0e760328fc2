/// <summary>
/// Name constants for config and resource files, which are compared as exact strings.
/// </summary>
public class LoadResouce
{
    public const string CHARURL = "Charactor";
    public const string MAPURL = "Map";
    /// <summary>
    /// Generals, EquipConfig, Materials, BaseItemAdd and Task are the names that
    /// ConfigParse.transSysConfig turns into typed assets.
    /// </summary>
    public const string GNERALS = "Generals";
    public const string WEAPON = "Weapon";
    public const string XUNLU = "XunLu";
    public const string BASEADD = "BaseItemAdd";
    public const string FASHION = "Fashion";
    public const string MAGICSTONE = "MagicStone";
    public const string MATERIALS = "Materials";
    public const string EQUIP = "EquipConfig";
    public const string MISSILE = ("Missile");
    public const string EQUIPSTRENGTH = ("EquipStrength");
    public const string RUNE = ("Rune");
    public const string LANGTXT = ("LangTxt");
    public const string STORY = ("Story");
    /// <summary>
    /// FightNovice and Guide select the dedicated XML parsing in
    /// ConfigParse.CreateConfigDataForXML.
    /// </summary>
    public const string FIGHTNOVICE = ("FightNovice");
    public const string STAR = ("star");
    public const string STARFRAG = ("starFrag");
    public const string GUIDE = ("Guide");
    public const string MAINUIICON = ("MainUIIcon");
    public const string TRACKLIST = ("TrackList");
    public const string FUNCLIMIT = ("FuncLimit");
    /// <summary>
    /// The only name that ConfigParse.CreateConfigDataForTxt turns into an asset.
    /// </summary>
    public const string WORDFILTER = ("WordFilter");
    public const string PARTNER = ("Partner");
    public const string PARTNEREQUIP = ("PEquip");
    public const string TASK = ("Task");
    public const string JEWELRY = ("Jewelry");
    public const string NORMALSTAGE = ("NormalStage");
}
