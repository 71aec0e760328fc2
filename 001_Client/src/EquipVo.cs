/*
 * Holds the configuration and state of one equipment item on top of BaseItemVo. The two recipe
 * strings are parsed into id-to-count dictionaries on first access and then cached. CompareTo
 * orders equipment by type id, then by strengthening level, both descending.
 */
using System.Collections.Generic;using UnityEngine;

[System.Serializable]
public class EquipVo : BaseItemVo
{
    public EquipPart part;
    public int decompose;
    public int fightPoint;
    public int strengLim;
    public int loadPosition;
    public int breakTypeId;
    public int breakPay;
    public string breakResource;
    public int suitId;
    public string bluprintString;          //字符串形式的合成表		以字符串方式存储  id1：num1|id2：num2
    public int frontEquipID;               //前置装备
    public int targetEquipID;
    public string materialsString;          //字符串形式的合成表		以字符串方式存储  id1：num1|id2：num2
    public int createNeedGold;
    public int previewSrcId;
    public int bless_level;
    public int bless_prop_level;
    public int refineCost;                  //洗练消耗
    public int transferCost;                //转移消耗
    
    /// <summary>
    /// Cache for materials, filled from materialsString on first read, so later changes to the
    /// string are not picked up.
    /// </summary>
    private Dictionary<int, int> _materials;
    private Dictionary<int, int> _bluprint;

    public Dictionary<int, int> materials
    {
        get
        {
            if (_materials == null)
            {
                _materials = StringUtil.ParseStringToPair(materialsString);
            }
            return _materials;
        }
    }

    public Dictionary<int, int> bluprint
    {
        get
        {
            if (_bluprint == null)
            {
                _bluprint = StringUtil.ParseStringToPair(bluprintString);
            }
            return _bluprint;
        }
    }

    //装备评分
    public int quality
    {
        // Level divided by 10 and rounded up: level 25 gives 3, level 30 gives 3, and level 0
        // gives 0.
        get { return Mathf.CeilToInt((float)level/10); }
    }

    public override void SetData(Client.p_goods good)
    {
        base.SetData(good);
    }

    //包括颜色
    public string colorNameWithGrade
    {
        // Appends +N only when strengLev is positive, so strengLev 3 gives name+3 while 0 gives
        // the bare name, before coloring with Color.
        get { return ColorUtil.GetStringWithColor(name+(strengLev>0?"+"+strengLev:string.Empty),Color); }
    }

    public override int CompareTo(object obj)
    {
        if (obj is EquipVo)
        {
            var result = 0;
            var other = obj as EquipVo;
            // Higher typeid sorts first, then higher strengLev; items equal on both return 0, and
            // objects that are not EquipVo fall back to the base comparison.
            if (typeid>other.typeid)
            {
                result = -1;
            }
            else
            if (typeid < other.typeid)
            {
                result =  1;
            }
            else
            if (strengLev > other.strengLev)
            {
                result = -1;
            }
            else
            if (strengLev < other.strengLev)
            {
                result = 1;
            }
            return result;
        }
        return base.CompareTo(obj);
    }

}
