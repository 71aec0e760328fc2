/*
 * Static item helpers: display names for equipment slots and bind states, sprite names for item
 * frames, and parsing of comma-separated item config strings into BaseItemVo. In those strings the
 * id can depend on the current hero's career.
 */
using System.Linq;
using Client;

public class ItemUtil
{
    public static string GetEquipPart(EquipPart part)
    {
        switch (part)
        {
            case EquipPart.Head:
                return "头盔";
            case EquipPart.Gloves:
                return "手套";
            case EquipPart.Body:
                return "胸甲";
            case EquipPart.Leg:
                return "腿甲";
            case EquipPart.WaistBand:
                return "腰带";
            case EquipPart.Foot:
                return "鞋子";
            case EquipPart.Necklace:
                return "项链";
            case EquipPart.FashionHead:
                return "时装装饰";
            case EquipPart.FashionBody:
                return "时装衣服";
            case EquipPart.FashionFoot:
                return "时装鞋子";
            case EquipPart.JPendant:
                return "吊坠";
            case EquipPart.JBracelet:
                return "手镯";
            case EquipPart.JRing:
                return "戒指";
            case EquipPart.JShoulderFlash:
                return "肩章";
            case EquipPart.JArmBand:
                return "臂章";
            case EquipPart.JBadge:
                return "勋章";
             default:
                return string.Empty;
        }
    }
    /// <summary>
    /// 是否绑定
    /// </summary>
    public static string GetBindString(bool isBind, int bindType = 2)
    {
        // A bound item always reads as bound; otherwise bindType 3 means bind on equip and any
        // other value means unbound.
        if (isBind)
        {
            return "已绑定";
        }
        else if (bindType == 3)
        {
            return "装备后绑定";
        }
        else
        {
            return "非绑定";
        }
    }

    public static int GetItemNumOnHero(p_hero hero, ItemType type)
    {
        return 0;
    }

    public static BaseItemVo[] GetItemsByConfig(string[] stringArr)
    {
        // Entries that GetItemByConfig rejects stay null in the returned array, so positions still
        // line up with the input.
        BaseItemVo[] items = new BaseItemVo[stringArr.Length];
        for (int i = 0; i < stringArr.Length; i++)
        {
            BaseItemVo item = GetItemByConfig(stringArr[i]);
            items[i] = item;
        }
        return items;
    }

    public static BaseItemVo GetItemByConfig(string str)
    {
        // The format is id,num,bind,effect, and only id is required. An id written as a#b#c is
        // chosen by the career index hero_type - 10001. For example, 101#102#103,5,true,1 with
        // hero_type 10002 gives id 102, num 5, bindType 1 and isShowEff true. A career index past
        // the end of the list returns null.
        string[] arr = str.Split(',');
        int id;
        int careerIndex = Singleton<Global>.Instance.hero.hero_type - 10001;
        if (arr[0].Contains("#"))
        {
            string[] temp = arr[0].Split('#');
            if (careerIndex >= temp.Length)
            {
                Log.Warn("新职业道具获取失败");
                return null;
            }
            id = int.Parse(temp[careerIndex]);
        }
        else
        {
            id = int.Parse(arr[0]);
        }
        BaseItemVo item = new BaseItemVo();
        item.id = id;
        if (arr.Length > 1)
        {
            item.num = int.Parse(arr[1]);
        }
        if (arr.Length > 2)
        {
            // Only the exact text true means bound (1); anything else gives 2.
            item.bindType = arr[2] == "true" ? 1 : 2;
        }
        if (arr.Length > 3)
        {
            item.isShowEff = int.Parse(arr[3]) != 0;
        }
        return item;
    }
    /// <summary>
    /// 取道具底框图片资源名
    /// </summary>
    /// <param name="color"></param>
    /// <returns></returns>
    public static string GetFrameSprName(int color)
    {
        // For example, color 3 gives bag_bk3.
        return "bag_bk" + color;
    }
}
