using System;

/// <summary>
/// Element restraint factors, split by player and monster.
/// </summary>
public class ConfigFightElement : ConfigBase
{
    //被克制输出系数 这个不需要
    public Int32 restraint;
    //输出系数 这个不需要
    public Int32 beRestraint;

    //	玩家克制输出系数
    public Int32 restraintPlayer;
    //	怪物克制输出系数
    public Int32 restraintMonster;
    //	玩家被克制输出系数
    public Int32 beRestraintPlayer;
    //	怪物被克制输出系数
    public Int32 beRestraintMonster;
}
