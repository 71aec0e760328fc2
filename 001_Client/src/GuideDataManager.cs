/*
 * Singleton store for guide configuration and guide progress records. Stage guide and UI guide
 * configs are loaded lazily from ConfigManager into dictionaries on the first lookup, and each
 * Init method fills its dictionary only once. Progress records arrive from the server as one whole
 * list and are then updated key by key. CurGuideCfg, NewGuideId and NewUiGuideId are shared state
 * that GuideManager and GuideModel both read and write.
 */
using System.Collections.Generic;

public class GuideDataManager : Singleton<GuideDataManager>
{
    public const int MatchOpenKey = 6666;

    public const int FirstStageId = 2500;
    public const int SecondStageId = 2501;

    public const string ClickRight = "ClickRight";
    public const string ClickLeft = "ClickLeft";
    public const string PressRight = "PressRight";

    public Dictionary<int, ConfigStageGuide> StageGuideDic;
    public Dictionary<int, ConfigGuide> GuideDic;

    /// <summary>
    /// Set of stage ids read from the GuideStageId common value; only the keys matter, and each
    /// maps to 1.
    /// </summary>
    public Dictionary<int, int> StageGuideIdDic;
    public Dictionary<int, int> GuideRcdDic;

    public ConfigStageGuide CurGuideCfg;

    public int NewGuideId=0;
    public int NewUiGuideId=0;

    public void InitUiGuideDic()
    {
        if (GuideDic != null)
            return;

        GuideDic=new Dictionary<int, ConfigGuide>();

        ConfigGuide[] cfgs= ConfigManager.Instance.GetAllConfig<ConfigGuide>();
        int cc = cfgs.Length;
        for (int i = 0; i < cc; i++)
        {
            // Add throws ArgumentException on a duplicate id, which leaves the dictionary partly
            // filled but non-null, so a later call skips loading.
            GuideDic.Add(cfgs[i].id, cfgs[i]);
        }
    }

    public void InitStageGuideIdDic()
    {
        if (StageGuideIdDic != null)
            return;
        StageGuideIdDic = new Dictionary<int, int>();
        string[] strs = Singleton<ConfigManager>.Instance.GetCommmonValue("GuideStageId").Split('#');
        int c = strs.Length;
        for (int i = 0; i < c;i++ )
        {
            // Each '#'-separated token must be an integer: "2500#2501" yields keys 2500 and 2501,
            // while a non-numeric token makes int.Parse throw.
            StageGuideIdDic.Add(int.Parse(strs[i]),1);
        }
    }

    public void InitData()
    {
        if (StageGuideDic != null)
            return;

        StageGuideDic = new Dictionary<int, ConfigStageGuide>();
        ConfigStageGuide[] cfgs = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigStageGuide>();
        int cc = cfgs.Length;
        for (int i = 0; i < cc; i++)
        {
            ConfigStageGuide vo = cfgs[i];
            // Steps are built once at this point, so every lookup returns a config whose Steps
            // array is already filled.
            vo.InitGuideStep();
            StageGuideDic.Add(vo.id, cfgs[i]);
        }
    }

    public ConfigStageGuide GetStageGuideCfg(int id)
    {
        if (StageGuideDic == null)
            InitData();
        if (StageGuideDic.ContainsKey(id))
            return StageGuideDic[id];
        return null;
    }

    public ConfigGuide GetUiGuideById(int id)
    {
        if (GuideDic == null)
            InitUiGuideDic();
        if (GuideDic.ContainsKey(id))
            return GuideDic[id];
        return null;
    }

    public ConfigGuide GetGuideByStageId(string stageId)
    {
        if (GuideDic == null)
            InitUiGuideDic();
        // Returns the first config in dictionary enumeration order whose StepValue equals the
        // stage id string.
        foreach (var guide in GuideDic.Values)
        {
            if (guide.StepValue==stageId)
            {
                return guide;
            }
        }
        return null;
    }

    public void InitGuideRecDic(Client.p_kvi[] list)
    {
        // Replaces any earlier records wholesale with the server's list; a duplicate key throws.
        GuideRcdDic=new Dictionary<int, int>();
        int c = list.Length;
        for (int i = 0; i < c; i++)
        {
            GuideRcdDic.Add(list[i].key, list[i].value);
        }
    }

    public void SetDuideRecDic(int key, int val)
    {
        if (GuideRcdDic == null)
            GuideRcdDic=new Dictionary<int, int>();
        if (GuideRcdDic.ContainsKey(key))
        {
            GuideRcdDic[key] = val;
        }
        else
        {
            GuideRcdDic.Add(key,val);
        }
    }

    public int GetGuideRecById(int id)
    {
        // A missing dictionary and a missing key both read as 0.
        if (GuideRcdDic == null)
            return 0;
        if (GuideRcdDic.ContainsKey(id))
        {
            return GuideRcdDic[id];
        }
        return 0;
    }
}
