/*
 * Singleton store for stage settings shared by the client. It caches ConfigStageData rows by
 * StageID, computes and caches max speeds, and holds star-stage data from the server. It also
 * saves tuned camera and movement values to local data. SaveConfigValues gathers values from the
 * linked CameraFollow and RoleControl into the static _dicStageValue and hands them to
 * SaveEditorConfig. That method writes them as "[key,value]" pairs, which GetStageConfig reads
 * back with braces in place of brackets.
 */
using System.Collections.Generic;
using System.Text;

// all configuration values from client instance a class to avoid confusion
public class StageDatamanager : Singleton<StageDatamanager>
{
    #region constructure params
    public CameraFollow Cf;
    public RoleControl Rc;
    public float StageRaceTime;             //runner race max time
    public float JumpGapTime;               //Touch and Click gap time 
    public float StartColorCheckGap;        //Check Flush Gap time in starting race
    public float CanSpeedTime;               //Can't speed time after hit enemy' arrow
    private float _stageMaxSpeed;       //stage's max speed
    private float _stageMaxAddSpeed;    //Additional speed
    #endregion
    //***************Star Stage Datas********************//
    public List<long> ReadyRoles = new List<long>();

    public Client.m_stage_star_fight_result_toc StarStageResult;
    public List<Client.m_stage_star_fight_result_toc> ReturnStarStageResult = new List<Client.m_stage_star_fight_result_toc>();

    public int CurStars;

    public Dictionary<int, Client.p_stage> StartStageInfoDic = new Dictionary<int, Client.p_stage>();
    public Client.p_stage[] StartFinishList;

    public Dictionary<int, ConfigStarStageOpen> StartNeedStageInfoDic = new Dictionary<int, ConfigStarStageOpen>();

    /// <summary>
    /// When true, SetStarStageInfo uses a fixed star count instead of the server's.
    /// </summary>
    public bool _isCMD = false;
    //***************Star Stage Datas********************//

    private Dictionary<string, ConfigStageData> _stageDatasDic = new Dictionary<string, ConfigStageData>();
    /// <summary>
    /// Static, so values persist across instances; Init defines the keys with zero values.
    /// </summary>
    private static Dictionary<string, float> _dicStageValue = new Dictionary<string, float>();

    /// <summary>
    /// Clears first, so calling Init again does not throw on duplicate keys. StartX to FinishY are
    /// not updated by this class and stay 0 here.
    /// </summary>
    public void Init()
    {
        _dicStageValue.Clear();
        _dicStageValue.Add("StageID", 0);
        _dicStageValue.Add("Xdistance", 0);
        _dicStageValue.Add("Ydistance", 0);
        _dicStageValue.Add("Zdistance", 0);
        _dicStageValue.Add("RotCamX", 0);
        _dicStageValue.Add("RotCamY", 0);
        _dicStageValue.Add("RotCamZ", 0);
        _dicStageValue.Add("MoveSpeedX", 0);
        _dicStageValue.Add("JumpValue", 0);
        _dicStageValue.Add("Gravity", 0);
        _dicStageValue.Add("KeepJump", 0);
        _dicStageValue.Add("SpeedRun", 0);
        _dicStageValue.Add("SpeedReduce", 0);
        _dicStageValue.Add("DizTime", 0);
        _dicStageValue.Add("DizSlowBuffRate", 0);
        _dicStageValue.Add("StartX", 0);
        _dicStageValue.Add("StartY", 0);
        _dicStageValue.Add("FinishX", 0);
        _dicStageValue.Add("FinishY", 0);

    }
    /// <summary>
    /// Values are only copied from components that are set; the rest keep their previous or zero
    /// values. StageID, StageNameCn and Index come from the current stage config as strings, and
    /// the float entries with the same keys are skipped.
    /// </summary>
    public void SaveConfigValues()
    {
        if (Cf != null)
        {
            _dicStageValue["Xdistance"] = Cf.Xdistance;
            _dicStageValue["Ydistance"] = Cf.Ydistance;
            _dicStageValue["Zdistance"] = Cf.Zdistance;

            _dicStageValue["RotCamX"] = Cf.RotCamX;
            _dicStageValue["RotCamY"] = Cf.RotCamY;
            _dicStageValue["RotCamZ"] = Cf.RotCamZ;
        }
        if (Rc != null)
        {
            _dicStageValue["MoveSpeedX"] = Rc.MoveSpeedX;
            _dicStageValue["JumpValue"] = Rc.JumpValue;
            _dicStageValue["Gravity"] = Rc.Gravity;
            _dicStageValue["KeepJump"] = Rc.KeepJump;
            _dicStageValue["SpeedRun"] = Rc.SpeedRun;
            _dicStageValue["SpeedReduce"] = Rc.SpeedReduce;
            _dicStageValue["DizTime"] = Rc.DizTime;
            _dicStageValue["DizSlowBuffRate"] = Rc.DizSlowBuffRate;
        }

        Dictionary<string, string> valueDicThroughJson = new Dictionary<string, string>();
        valueDicThroughJson.Add("StageID", StageSceneManager.Instance.CurConfigStageData.StageID);
        valueDicThroughJson.Add("StageNameCn", StageSceneManager.Instance.CurConfigStageData.StageNameCn);
        valueDicThroughJson.Add("Index", StageSceneManager.Instance.CurConfigStageData.Index);

        foreach (KeyValuePair<string, float> pair in _dicStageValue)
        {
            if (valueDicThroughJson.ContainsKey(pair.Key))
            {
                continue;
            }
            valueDicThroughJson.Add(pair.Key, pair.Value.ToString());
        }

        SaveEditorConfig(StageSceneManager.Instance.CurConfigStageData.StageID, valueDicThroughJson);

        Log.Debug("参数保存成功");
    }

    /// <summary>
    /// Converts the stored "[k,v],[k,v]" text into "{k,v},{k,v}". A null result from local data is
    /// passed through.
    /// </summary>
    public string GetStageConfig(string stageId)
    {
        string jsonStr = string.Empty;
        jsonStr = LocalDataManager.Instance.GetLocalData(stageId, LocalDataManager.StageDataTpye);
        if (jsonStr != null)
        {
            jsonStr = jsonStr.Replace('[', '{');
            jsonStr = jsonStr.Replace(']', '}');
        }

        return jsonStr;
    }
    /// <summary>
    /// Lazily fills the cache from ConfigManager on the first call and returns null for an unknown
    /// id. An empty config set leaves the cache empty, so the fill is retried on every call.
    /// Duplicate StageIDs make Add throw.
    /// </summary>
    public ConfigStageData InitStageData(string stageId)
    {
        if (_stageDatasDic.Count < 1)
        {
            ConfigStageData[] stageDatas = ConfigManager.Instance.GetAllConfig<ConfigStageData>();

            for (int i = 0, length = stageDatas.Length; i < length; i++)
            {

                _stageDatasDic.Add(stageDatas[i].StageID, stageDatas[i]);
            }
        }
        if (_stageDatasDic.ContainsKey(stageId))
        {
            return _stageDatasDic[stageId];
        }
        return null;
    }

    public Dictionary<string, ConfigStageData> GetConfigData()
    {
        if (_stageDatasDic.Count < 1)
        {
            // Called only to fill the cache; the null returned for "" is ignored.
            InitStageData("");
        }
        return _stageDatasDic;
    }

    public ConfigStageData GetStageCfgById(int stageId)
    {
        return InitStageData(stageId.ToString());
    }

    //**********Editor Component*************//
    public void StageEditorInitData()
    {
        // Clears both the global configs and this cache before reloading, so the next lookup
        // rebuilds the cache from the fresh data.
        ConfigManager.Instance.configs.Clear();
        _stageDatasDic.Clear();
        ConfigControl.LoadConfigFromDir();
    }


    /// <summary>
    /// Fills and reads the same cache as InitStageData.
    /// </summary>
    public ConfigStageData EditorGetStageData(string stageId)
    {
        if (_stageDatasDic.Count < 1)
        {
            ConfigStageData[] stageDatas = ConfigManager.Instance.GetAllConfig<ConfigStageData>();

            for (int i = 0, length = stageDatas.Length; i < length; i++)
            {

                _stageDatasDic.Add(stageDatas[i].StageID, stageDatas[i]);
            }
        }
        if (_stageDatasDic.ContainsKey(stageId))
        {
            return _stageDatasDic[stageId];
        }
        return null;
    }
    /// <summary>
    /// Joins entries as "[key,value]" separated by commas, with no comma after the last. For
    /// example, two entries give "[StageID,12],[Xdistance,3]". The result is stored under StageID
    /// and saved at once.
    /// </summary>
    public void SaveEditorConfig(string StageID, Dictionary<string, string> dic)
    {
        StringBuilder builder = new StringBuilder();
        List<string> keys = new List<string>(dic.Keys);
        int keysCount = keys.Count;
        for (int i = 0; i < keysCount; i++)
        {
            if (i == keysCount - 1)
            {
                builder.AppendFormat("[{0},{1}]", keys[i], dic[keys[i]]);
            }
            else
            {
                builder.AppendFormat("[{0},{1}],", keys[i], dic[keys[i]]);
            }
        }
        LocalDataManager.Instance.SetLocalData(StageID, builder.ToString(), LocalDataManager.StageDataTpye);
        LocalDataManager.Instance.Save(LocalDataManager.StageDataTpye);
    }

    /// <summary>
    /// The removed entry is not loaded again while other entries remain, because the cache only
    /// refills when it is empty.
    /// </summary>
    public void DelCurStageConfig(string stageName)
    {
        if (_stageDatasDic.ContainsKey(stageName))
        {
            _stageDatasDic.Remove(stageName);
        }
    }
    /// <summary>
    /// Values below 1 count as not yet computed. For example, MoveSpeedX 8 plus an extra of 4 is
    /// cached as 12 until OnClean resets it.
    /// </summary>
    public float GetStageMaxSpeed()
    {
        if (_stageMaxSpeed < 1)
            _stageMaxSpeed = StageSceneManager.Instance.CurConfigStageData.MoveSpeedX + GetMaxAddSpeed();
        return _stageMaxSpeed;
    }

    public float GetMaxAddSpeed()
    {
        if (_stageMaxAddSpeed < 1)
        {
            // float.Parse throws if this parameter's Value is not a number.
            ConfigStageParam param = ConfigManager.Instance.GetConfig<ConfigStageParam>(8);
            _stageMaxAddSpeed = float.Parse(param.Value);
        }
        return _stageMaxAddSpeed;
    }

    /// <summary>
    /// Adds or replaces the entry for each stage_id in finish_list; stages missing from a new list
    /// keep their earlier entry.
    /// </summary>
    public void SetStarStageInfo(Client.m_stage_info_toc info)
    {
        if (_isCMD)
            CurStars = 999;
        else
            CurStars = info.star;
        this.StartFinishList = info.finish_list;
        for (int i = 0, length = this.StartFinishList.Length; i < length; i++)
        {
            int stageId = this.StartFinishList[i].stage_id;
            if (!StartStageInfoDic.ContainsKey(stageId))
                StartStageInfoDic.Add(stageId, this.StartFinishList[i]);
            else
                StartStageInfoDic[stageId] = this.StartFinishList[i];
        }
    }
    /// <summary>
    /// Returns early once the open config has been loaded. Otherwise it indexes each row by id,
    /// which throws on a duplicate id, and copies its Index and Star into the cached stage row with
    /// the same id.
    /// </summary>
    public void InitOpenConfig()
    {
        InitStageData("");
        if (StartNeedStageInfoDic.Count > 0) return;
        ConfigStarStageOpen[] datas = ConfigManager.Instance.GetAllConfig<ConfigStarStageOpen>();
        for (int i = 0, length = datas.Length; i < length; i++)
        {
            ConfigStarStageOpen temp = datas[i];
            StartNeedStageInfoDic.Add(temp.id, datas[i]);
            var stageId = temp.id.ToString();
            if (_stageDatasDic.ContainsKey(stageId))
            {
                _stageDatasDic[stageId].Index = temp.Index.ToString();
                _stageDatasDic[stageId].Star = temp.Star;
            }
        }

    }
    public void DelaySendToServer()
    {
        SingletonMonoBehaviour<SingleMatchModel>.Instance.TosStageInfo();
    }

    /// <summary>
    /// Zeroing forces both speed getters to recompute on their next call.
    /// </summary>
    public void OnClean()
    {
        _stageMaxSpeed = 0;
        _stageMaxAddSpeed = 0;
    }
}
