/*
 * Serializable plain data for one guide step, made of string, float and int fields with no
 * behaviour; GuideVo groups these steps into an array.
 */
using System;

[Serializable]
public class GuideStepVo
{
    public string stepKey;
    public string specialKey;
    public string tip;
    public string goUrl;
    public string selectTab;
    public string listenView;
    public float xoffset;
    public float yoffset;
    public float tipXOff;
    public float tipYOff;
    public int maskState;
    public int isSave;
    public float delay;
    public int resetPos;
    public int EventId;
    public string orgGoUrl;
    public string bindKey;
}
