/*
 * Config row for item categories whose special column is decoded into three lists of shop titles,
 * a category per title and a level per title. DecodeSpecialValue fills them together, so entry i
 * of each list belongs to the same title.
 */
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 物品类型
/// </summary>
public class ConfigCommerceType : ConfigBase
{
    /// <summary>
    /// 类别名字,即处在那个界面(颜色转换、商店、自定义装备、通用)
    /// </summary>
    public string typeName;
    /// <summary>
    /// 属于其他界面下的那种物品.如支线任务界面中的 颜、商、定、通物品
    /// </summary>
    public string subclass;

//---------------------------******商店里那几种标题信息******------------------------

    public  List<string> _itemTitleList;
    /// <summary>
    /// 与_itemTitleList对应
    /// </summary>
    public  List<int> _itemCategoryList;
    /// <summary>
    /// 与_itemTitleList对应
    /// </summary>
    public  List<int> _lvlList;



	/// <summary>
	/// Expects a string array whose first entry is wrapped in one leading and one trailing
	/// character, e.g. brackets; if it yields no items, the lists are left unassigned.
	/// </summary>
	protected override void DecodeSpecialValue(FieldInfo fi, object value)
	{
	    string[] strArr = (string[])value;

        string titleInfo = strArr[0];

        //去掉‘[’‘]’符号
        titleInfo = titleInfo.Substring(1, titleInfo.Length - 2);
        string[] titleItemArr = StringUtil.ParseStringToArr(titleInfo);

        if (titleItemArr.Length != 0)
        {          
            _itemTitleList  = new List<string>();
            _itemCategoryList = new List<int>();
            _lvlList = new List<int>();
        }

		for (int i = 0; i < titleItemArr.Length; i++)
        {
            string TilteInfo = titleItemArr[i];
            // Each item is title,category with an optional level. For example "Weapons,3" adds
            // Weapons, 3 and level 0, and an item with no comma throws.
            string[] parts = TilteInfo.Split(new char[1] { ',' });
            
            _itemTitleList.Add(parts[0]);
            _itemCategoryList.Add(StringUtil.Str2Int(parts[1]));
            if (parts.Length > 2)
            {
                _lvlList.Add(StringUtil.Str2Int(parts[2]));
            }
            else
            {
                _lvlList.Add(0);
            }
        }
	}
}
