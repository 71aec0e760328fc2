/*
 * Holds one reward entry of a festival event and derives its progress state from the stored state,
 * the goal, the current count, the hero level or the server time. The state getter feeds sortIndex
 * for display order, and the text helpers fill the configured templates with the goal, the current
 * count or what remains.
 */
using System;

/// <summary>
/// 节日子项
/// </summary>
public class ConfigFestivalItem : ConfigBase
{
    /// <summary>
    /// 节日活动ID
    /// </summary>
    public int festivalId;
    /// <summary>
    /// 对应ui按钮id
    /// </summary>
    public int awardBtnId;
    public BaseItemVo[] Awards;

    /// <summary>
    /// 当前量
    /// </summary>
    public int curNum;
    /// <summary>
    /// 目标量
    /// </summary>
    public int goalNum;
    /// <summary>
    /// 条件类型
    /// </summary>
    public int checkType;
    /// <summary>
    /// 目标描述文本
    /// </summary>
    public string awardTitle;
    /// <summary>
    /// 条件描述文本
    /// </summary>
    public string awardDesc;
    /// <summary>
    /// 是否显示活动按钮（领取礼包后就不显示活动按钮了）
    /// </summary>
    public bool isShowBtn;
    public int coast;
    /// <summary>
    /// 活动目标信息说明
    /// </summary>
    public string goalinfo;
    /// <summary>
    /// 敬请期待 进度条
    /// </summary>
    public string scheduleinfo;
    public bool IsPrep;

    /// <summary>
    /// 领取这个奖励的时间
    /// </summary>
    private DateTime _getTimeDT;
    
    /// <summary>
    /// 有些活动发奖是DT时间
    /// </summary>
    public DateTime getTimeDT
    {
        get
        {
            return _getTimeDT;
        }
        set
        {
            _getTimeDT = value;
        }
    }
    
    /// <summary>
    /// Cached on first read as festivalId and awardBtnId joined by an underscore, e.g. festival 3
    /// and button 2 give "3_2"; later changes to either field do not alter it.
    /// </summary>
    private string _onlyKey;
    public String OnlyKey
    {
        get
        {
            if (string.IsNullOrEmpty(this._onlyKey))
            {
                this._onlyKey = this.festivalId + "_" + this.awardBtnId;
            }
            return this._onlyKey;
        }
    }

    /// <summary>
    /// Stored state: returned as is for checkType 0 and unknown types, latched for checkType 3, and
    /// for types 1, 2 and 4 only a stored 2 (claimed) overrides the computed result.
    /// </summary>
    private int _state = 0;
    /// <summary>
    /// 0 未达成 1已达成 2已领取
    /// </summary>
    public int state
    {
        get
        {
            // A prep entry always reports 0, whatever is stored.
            if (IsPrep)
            {
                return 0;
            }
            // Time-based type: once the stored state is non-zero it is returned unchanged.
            if (checkType == 3)
            {
                if (_state==0)
                {
                    // Reached when server time is at or past getTimeDT converted to the same
                    // integer time scale; the result is written into _state, so after that reads
                    // skip the comparison.
                    if (Global.Instance.ServerNowTime >= TimeUtil.ConvertDateTimeInt(getTimeDT))
                    {
                        this._state = 1;
                        return this._state;
                    }
                    else
                    {
                        this._state = 0;
                        return this._state;
                    }
                }
                else
                {
                    return _state;
                }

            }
            else
            {
                // Type 0 relies only on the value set from outside.
                if (checkType == 0)
                {
                    return _state;
                }
                // Claimed stays claimed even when the goal check below would fail.
                if (_state == 2)
                {
                    return _state;
                }

                switch (checkType)
                {
                    // Level goal, e.g. goalNum 50 and hero level 52 give 1.
                    case 1:
                        return Global.Instance.hero.level >= this.goalNum ? 1 : 0;
                    // Count goal, e.g. curNum 7 against goalNum 10 gives 0; type 4 uses the same
                    // test.
                    case 2:
                        return this.curNum >= this.goalNum ? 1 : 0;
                    case 4:
                        return this.curNum >= this.goalNum ? 1 : 0;
                    default:
                        return this._state;
                }
            }
        }
        set
        {
            this._state = value;
        }
    }

    /// <summary>
    /// 获取按钮的显示优先
    /// </summary>
    /// <returns></returns>
    public int sortIndex
    {
        get
        {
            // An ascending sort puts claimable entries first (0), unreached ones next (1), and
            // claimed or other states last (2).
            switch (this.state)
            {
                case 0:
                    return 1;
                case 1:
                    return 0;
                default:
                    return 2;
            }
        }
    }
    /// <summary>
    /// 活动项需要达成的目标文本
    /// </summary>
    /// <returns></returns>
    public String GetGoalStr()
    {
        // awardTitle is a format template whose {0} receives goalNum.
        return string.Format(awardTitle, this.goalNum);
    }

    /// <summary>
    /// 进度文本
    /// </summary>
    /// <returns></returns>
    public string GetProgressStr()
    {
        // The {0} in awardDesc receives curNum.
        return string.Format(awardDesc, this.curNum);
    }

    /// <summary>
    /// 剩余量的文本
    /// </summary>
    /// <returns></returns>
    public string GetLeftStr()
    {
        // Remaining amount, e.g. goal 10 and current 4 give 6; it turns negative once curNum
        // passes goalNum.
        return string.Format(awardDesc, this.goalNum - this.curNum);
    }
    
}
