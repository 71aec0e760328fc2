/*
 * Turns a guide XML document into GuideVo records, one per guide element, each holding its trigger
 * settings and an ordered array of GuideStepVo built from its step children. Results are collected
 * in a list and stored in guideData only after every guide has parsed, so an exception leaves the
 * previous array in place.
 */
using System.Collections.Generic;
using System.Xml;

public class GuideData : SOBase
{
    public GuideVo[] guideData;

    public void ParseXMLToData(XmlDocument xml)
    {
        if (xml.DocumentElement == null)
        {
            // No root element: guideData is left untouched.
            return;
        }

        XmlNodeList guideNodes = xml.DocumentElement.SelectNodes("guide");
        if (guideNodes == null)
        {
            return;
        }
        List<GuideVo> guideVoList = new List<GuideVo>();
        foreach (XmlElement guideElement in guideNodes)
        {
            GuideVo guideVo = new GuideVo();
            // id is required; int.Parse throws on the empty string GetAttribute returns when it is
            // missing.
            guideVo.id = int.Parse(guideElement.GetAttribute("id"));
            // bitKey is assigned only when present, so otherwise it keeps whatever value a new
            // GuideVo starts with.
            if (guideElement.HasAttribute("bitkey"))
            {
                guideVo.bitKey = int.Parse(guideElement.GetAttribute("bitkey"));
            }
            // Optional integer attributes default to 0 and optional text attributes to an empty
            // string when absent.
            guideVo.taskid = guideElement.HasAttribute("taskid") ? int.Parse(guideElement.GetAttribute("taskid")) : 0;
            guideVo.taskState = guideElement.HasAttribute("taskState") ? int.Parse(guideElement.GetAttribute("taskState")) : 0;
            guideVo.triggView = guideElement.HasAttribute("triggView") ? guideElement.GetAttribute("triggView") : string.Empty;
            guideVo.specialTriggId = guideElement.HasAttribute("specialTriggId") ? int.Parse(guideElement.GetAttribute("specialTriggId")) : 0;// 特殊触发引导
            guideVo.triggToc = guideElement.HasAttribute("triggToc") ? guideElement.GetAttribute("triggToc") : string.Empty;
            guideVo.skipLev = guideElement.HasAttribute("skipLev") ? int.Parse(guideElement.GetAttribute("skipLev")) : 0;
            guideVo.skipTask = guideElement.HasAttribute("skipTask") ? int.Parse(guideElement.GetAttribute("skipTask")) : 0;
            guideVo.storyid = guideElement.HasAttribute("storyid") ? int.Parse(guideElement.GetAttribute("storyid")) : 0;
            
            guideVo.levTrigg = guideElement.HasAttribute("levTrigg") ? int.Parse(guideElement.GetAttribute("levTrigg")) : 0;
            guideVo.tabTrigg = guideElement.HasAttribute("tabTrigg") ? guideElement.GetAttribute("tabTrigg") : string.Empty;
            

            guideVo.timeAfterServerOpenTime = guideElement.HasAttribute("timeAfterServerOpenTime") ? int.Parse(guideElement.GetAttribute("timeAfterServerOpenTime")) : 0;

            XmlNodeList stepNodes = guideElement.SelectNodes("step");
            // Steps keep document order; the array is sized from the step count, so each index is
            // filled exactly once.
            guideVo.steps = new GuideStepVo[stepNodes.Count];
            int i = 0;
            foreach (XmlElement stepElement in stepNodes)
            {
                GuideStepVo stepVo = new GuideStepVo();
                stepVo.stepKey = stepElement.GetAttribute("stepKey");
                // 用于检查手指提示前检查是否同一个窗口中已经显示过提示指向，显示过则不在显示了
                if (stepElement.HasAttribute("specialKey"))
                {
                    stepVo.specialKey = stepElement.GetAttribute("specialKey");
                }
                // tip, goUrl and selectTab are read unconditionally and become empty strings when
                // missing.
                stepVo.tip = stepElement.GetAttribute("tip");
                stepVo.goUrl = stepElement.GetAttribute("goUrl");
                // orgGoUrl holds the configured goUrl, so the original value survives if goUrl is
                // changed later.
                stepVo.orgGoUrl = stepVo.goUrl;
                stepVo.selectTab = stepElement.GetAttribute("selectTab");

                if (stepElement.HasAttribute("listenView"))
                {
                    stepVo.listenView = stepElement.GetAttribute("listenView");
                }
                // Optional step attributes are assigned only when present.
                if (stepElement.HasAttribute("delay"))
                {
                    stepVo.delay = float.Parse(stepElement.GetAttribute("delay"));
                }
                if (stepElement.HasAttribute("resetPos"))
                {
                    stepVo.resetPos = int.Parse(stepElement.GetAttribute("resetPos"));
                }
                if (stepElement.HasAttribute("eventId"))
                {
                    stepVo.EventId = int.Parse(stepElement.GetAttribute("eventId"));
                }
                if (stepElement.HasAttribute("bindKey"))
                {
                    stepVo.bindKey = stepElement.GetAttribute("bindKey");
                }
                // The offsets, maskState and isSave are required: a missing or non-numeric value
                // throws and aborts the whole parse.
                stepVo.xoffset = float.Parse(stepElement.GetAttribute("xoffset"));
                stepVo.yoffset = float.Parse(stepElement.GetAttribute("yoffset"));
                stepVo.tipXOff = float.Parse(stepElement.GetAttribute("tipXOff"));
                stepVo.tipYOff = float.Parse(stepElement.GetAttribute("tipYOff"));
                stepVo.maskState = int.Parse(stepElement.GetAttribute("maskState"));

                stepVo.isSave = int.Parse(stepElement.GetAttribute("isSave"));

                guideVo.steps[i] = stepVo;
                i++;
            }
            guideVoList.Add(guideVo);
        }
        guideData = guideVoList.ToArray();
    }
}
