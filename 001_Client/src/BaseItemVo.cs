/*
 * Holds one item's configuration fields together with the runtime state of an owned stack, and
 * defines how items are ordered. Special config fields are decoded through DecodeSpecialValue,
 * which parses a string into a pair. SetData binds a server p_goods, and from then on the num
 * setter keeps that p_goods's current_num equal to num. Color, ColorDes and colorName build
 * display text from the color grade, and CompareTo sorts items by the category taken from typeid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using Client;


/// <summary>
/// 物品数据
/// </summary>
[Serializable]
public class BaseItemVo:ConfigBase
{
	public int price;
	public int color;
	public int typeid;
    public bool bind = true;

    public ItemType type;

    public string icon;

    public string atlas;

	public string des;

	public int pos;

	public int level;

	public int sellPrice;
    //仓库中物品搜索类型
    public int searchType;

    public int speciclType;

    public int bindType;

    public int buyPrice;

    public int kind;

    public bool canUseMore;

    public int auctionPrice;


    private Dictionary<int, int> _baseProperty;

	public Dictionary<int, int> baseProperty
    {
        get
        {
            return null;
        }
    }

    public string basePropertyString;

    public int strengLev;

    public string[] comeFrom;


    public int grownUpId;

    public string grownUpResource;

    public int grownUpPay;

    public bool canGrownUp;

    public int composeGoodsId;

    public int composeNeedsNum;


    public int provideExp;

    public float starColorCoefficient;

    public int reflectId;


    /// <summary>
    /// 商店价格
    /// </summary>
    public int shopPrice;

    /// <summary>
    /// 商店购买类型
    /// </summary>
    public int shopPriceType;


    [NonSerialized]//数据库不读取
    public bool isShowEff = false;


    [NonSerialized]
    public bool isNew;


    int _num;

    [NonSerialized]
    public Client.p_goods PGoods;//拥有的物品

    
	/// <summary>
	/// Setting num also writes PGoods.current_num when a p_goods is bound, so the two counts stay
	/// equal. Reading num returns only the local copy.
	/// </summary>
	public  int num{
		get{return _num;}
		set{_num=value;if(PGoods!=null)PGoods.current_num=value;}
	}

    public Color Color
    {
        get
        {
            return ColorUtil.GetEquipColor(this.color);
        }
    }

	public string ColorDes
	{
		get
		{
			string str = string.Empty;
			// Grades 1 to 6 map to a colored label. Any other value, including 0, yields an empty
			// string.
			switch (this.color)
			{
				case 1:
					str = ColorUtil.GetStringWithColor("白色", ColorEnum.White);
					break;
				case 2:
					str = ColorUtil.GetStringWithColor("蓝色", ColorEnum.Blue);
					break;
				case 3:
					str = ColorUtil.GetStringWithColor("紫色", ColorEnum.Purple);
					break;
				case 4:
					str = ColorUtil.GetStringWithColor("橙色", ColorEnum.Orange);
					break;
				case 5:
                    str = ColorUtil.GetStringWithColor("金色", ColorUtil.RGBToColor(16774656));
					break;
                case 6:
                    str = ColorUtil.GetStringWithColor("红色", ColorEnum.Red);
                    break;
			}
			return str;
		}
	}
    public string colorName
    {
        get
        {
            return ColorUtil.GetStringWithColor(this.name, this.Color);
        }
    }


    public virtual void SetData(p_goods good)
	{
		// PGoods is assigned before num, so the num setter writes into this same p_goods.
		PGoods=good;
		this.id=good.id;
		num=good.current_num;
        bind = good.bind;
        typeid = good.type_id;

    }


    protected override void DecodeSpecialValue(FieldInfo fi, object value)
    {
        // The raw value is cast to string, so a non-string value throws InvalidCastException
        // before any parsing happens.
        fi.SetValue(this, StringUtil.ParseStringToPair((string)value));
    }


   



	public override int CompareTo(object obj)
	{
		
		int result = 0;
		
		try
		{
            BaseItemVo item = (BaseItemVo)obj;
			
			// Integer division keeps only the leading digit as the category: typeid 20000123 gives
			// 2, and 10000001 gives 1.
			int category = this.typeid / 10000000;
			int otherCategory = item.typeid / 10000000;

            // Category 2 sorts ahead of every other category, and the remaining categories sort in
            // ascending order. For example, 20000123 compared with 10000001 returns -1.
            if (category != otherCategory&&category==2)//先物品后装备
                result = -1;
            else if (category != otherCategory && otherCategory == 2)
                result = 1;
            else if (category > otherCategory)
                result = 1;
            else if (category < otherCategory)
                result = -1;
			else 
			{
				// Within one category the larger typeid comes first, so the order is descending.
				if (typeid > item.typeid)
					result = -1;
				else if (typeid < item.typeid)
					result = 1;

			}
			
		}
		catch(Exception e)
		{
			throw new Exception("比较异常",e.InnerException);
		}
		
		return result;
	}
}
