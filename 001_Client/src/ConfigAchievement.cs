/// <summary>
/// Achievement record. Award fields pair a type code with its amount.
/// </summary>
public class ConfigAchievement : ConfigBase
{
    public string	icon;		//成就图标
    public int		typeid;		//成就id
    public int		type;		//成就类型
    public int		level;		//成就等级
    public int		condition;	//成就条件
    public int		coinNum;	//招财金币
    public string	desc;		//成就描述
    
    //awardType 奖励类型 
    //0无奖励 1仙气 2金币 3道具 4经验,5 体力6成长石7技能点8装备遗石9仙品遗石

    public int		awardType;	
    //奖励数量 
    public int		awardNum;	


    public int startCondition;	//成就激活条件
    public int completionNum;	//需要完成的数量
    public int completionType;	//完成度类型  成就激活或完成的数量

    public int completionTime; //击杀怪物的时限
}
