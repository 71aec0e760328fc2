/*
 * Serializable ConfigBase row of int and string fields, plus an array of GuideStepVo steps and an
 * Action callback; it holds no logic.
 */
using System;

[Serializable]
public class GuideVo:ConfigBase
{
    public int bitKey;
    public int taskid;
    public int taskState;
    public string triggView;
    public string triggToc;
    public int specialTriggId;
    public int storyid;
    public int levTrigg;
    public string tabTrigg;
    public int timeAfterServerOpenTime;
    public int skipLev;
    public int skipTask;
    public GuideStepVo[] steps;
    public Action CallBack;
}
