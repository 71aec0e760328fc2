/*
 * Maps the build's SDK name to a regional agency (Korea, Taiwan, or the mainland default) and
 * answers region-dependent questions from that one value: agent and local server ids, currency
 * sign, the ten-thousand character, a regex for native script, audio and push switches, the VIP
 * base number and the name length limit. Every method reads AgencyType again, and that getter
 * switches on GameDefine.SDKName each time, so results follow the current SDK name with no cached
 * state.
 */
using System.Text.RegularExpressions;

public class AgencyManager : Singleton<AgencyManager>
{
    /// <summary>
    /// Any SDK name not listed below, including a new store name, falls to Cn.
    /// </summary>
    public static AgencyType AgencyType
    {
        get
        {
            switch (GameDefine.SDKName)
            {
                case "AndroidKR":
                case "AndroidKRT_store":
                case "AndroidKRN_store":
                    return AgencyType.Kor;
                     
                case "AndroidTaiwan":
                    return AgencyType.TaiWan;

                default:
                    return AgencyType.Cn;
            }
        }
    }

    public static int GetAgentId(){
        // Korean stores get distinct ids by SDK name, Taiwan returns 11, and every other region,
        // Cn included, returns 1.
        switch (AgencyType)
        {
            case AgencyType.Kor:
                switch (GameDefine.SDKName)
                {
                    case "AndroidKR":
                        return 100; //官方 android
                    case "AndroidKRN_store":
                        return 103; //android线上独代理市场
                    case "AndroidKRT_store":
                        return 101; //android google线上独代理市场
                    default:
                        return 100;
                }
            case AgencyType.TaiWan:
                return 11;
        }
        return 1;
    }

    /// <summary>
    /// 一个本地服务器ID（追加1000）,不然客户端无法区分代理地区
    /// </summary>
    /// <returns></returns>
    public static int GetLocalServerId()
    {
        // Korea and Taiwan share 1001; only mainland builds use 1000.
        switch (AgencyType)
        {
            case AgencyType.Kor:
            case AgencyType.TaiWan:
                return 1001;
            default:
                return 1000;
        }
    }

    public static string GetMoneySign()
    {
        // Only Taiwan switches to the TWD code; Korea falls to the default yuan sign along with
        // the mainland.
        switch (AgencyType)
        {
            case AgencyType.TaiWan:
                return "TWD";
            default:
                return "￥";
        }
    }

    /// <summary>
    /// 符文中的 万 
    /// </summary>
    public static string GetWChar()
    {
        switch (AgencyType)
        {
            case AgencyType.Kor:
                return "만";
            case AgencyType.TaiWan:
                return "萬";
            default:
                return "万";
        }
    }

    /// <summary>
    /// A new Regex is built on each call. The Korean pattern covers Hangul compatibility jamo
    /// (U+3130–U+318F) plus the precomposed syllable block 가–힣; the default covers the CJK
    /// ideograph range 一–龥.
    /// </summary>
    public static Regex GetCharRegex(){
        switch (AgencyType)
        {
            case AgencyType.Kor:
                return new Regex("[\u3130-\u318F가-힣]");//韩国
            default:
                return new Regex(@"[一-龥]");
        }
    }


	/// <summary>
	/// 是否可以播放音频
	/// </summary>
	public static bool IsPlayAudio(){
		// Only Korean builds disable audio.
		switch (AgencyType)
		{
			case AgencyType.Kor:
				return false;
			default:
				return true;
		}
	}
	
	/// <summary>
	/// 返回：是否强制走推送
	/// </summary>
    public bool IsStartPush()
    {
		// Push is forced for Korea and Taiwan; mainland builds return false.
		switch (AgencyType)
		{
			case AgencyType.Kor:
                return true;
            case AgencyType.TaiWan:
                return true;
            default:
				return false;
		}
	}

	/// <summary>
	/// 选了玩法到 进入者页面后选择使用仙玉、代币等充值方式
	/// </summary>
	public void OpenChargeInCity(){
		switch (AgencyType)
		{
			case AgencyType.Kor:
				break;
			case AgencyType.Cn:
				break;
            case AgencyType.TaiWan:
                break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// 打开充值界面（在商店内）,return：选中的index
	/// </summary>
	public int OpenChargeInShop(){
		switch (AgencyType)
		{
			case AgencyType.Kor:
			case AgencyType.Cn:
            case AgencyType.TaiWan:
            default:
				return 0;
		}
	}

    /// <summary>
    /// 打开充值页面，在充值商店没有资源
    /// </summary>
    public void OpenCharge(string panelName,string[] str_params)
    {
    }
	
	
	public static int GetNameLenLimit(string name){
		// Korean builds use a flat limit of 5 regardless of the name.
		if(AgencyType == AgencyType.Kor)
			return 5;
		
		// Matches a first character outside U+0000–U+00FF, so narrowCount counts the characters inside
		// that range.
		Regex reg = new Regex(@"^[^\u0000-\u00FF]");
		
		int narrowCount = 0;
		for(int i =0 ;i < name.Length ; i++ )
			if( !reg.IsMatch(name.Substring(i , 1 ) ) )
				narrowCount ++;
		
		// Every two narrow characters add one to the base of 5, rounding up: "abc" gives (3+1)/2 =
		// 2, so 7; "ab" gives 6; an empty name or one made only of wide characters gives 5.
		return 5+ (narrowCount + 1) / 2;
	}
	
	//VIP等级的基础数字，计算用，后来区分客户端，相当于每个语言的数字索引缩小1000倍数，服务器到时候*1000
	public int VIPBaseNum{
		// Taiwan uses 2000, Korea 1000 and the mainland 0 as the VIP base.
		get{
			switch (AgencyType)
			{
				case AgencyType.Kor:
					return 1000;
                case AgencyType.TaiWan:
                    return 2000;
				case AgencyType.Cn:
                default:
					return 0;
			}
		}
	}

	public void LoadChatFont(){
		switch (AgencyType)
		{
			case AgencyType.Tha:
				break;
		}
	}
}
