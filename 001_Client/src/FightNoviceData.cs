/*
 * Reads a novice guidance XML document into parallel arrays: flow elements fill keys, values and
 * onlyPces, and taskCondition elements fill maps, taskIds and taskStates, one index per element.
 */
using System.Xml;

public class FightNoviceData : SOBase
{
    public bool isAlwaysShow;

    public string[] keys;
    public string[] values;
    public int[] onlyPces;

    public int[] maps;
    public int[] taskIds;
    public int[] taskStates;

    public void ParseXMLToData(XmlDocument xml)
    {
        if (xml.DocumentElement == null)
        {
            // Without a root element nothing is parsed and all arrays keep their previous
            // contents.
            return;
        }

        // GetAttribute returns an empty string for a missing attribute, which bool.Parse rejects,
        // so alwayShow is required.
        isAlwaysShow = bool.Parse(xml.DocumentElement.GetAttribute("alwayShow"));

        int i = 0;
        XmlNodeList noviceNodes = xml.DocumentElement.SelectNodes("flow");
        if (noviceNodes != null)
        {
            keys = new string[noviceNodes.Count];
            values = new string[noviceNodes.Count];
            onlyPces = new int[noviceNodes.Count];
            i = 0;
            foreach (XmlElement noviceElement in noviceNodes)
            {
                string eventName = noviceElement.GetAttribute("eventName");
                string eventParam = noviceElement.GetAttribute("param");
                string eventValue = noviceElement.GetAttribute("value");
                string needOnlyPc = noviceElement.GetAttribute("onlyPc");

                // Joins event name and parameter, e.g. eventName "click" with param "3" gives
                // "click_3"; onlyPc must be an integer.
                keys[i] = eventName + "_" + eventParam;
                values[i] = eventValue;
                onlyPces[i] = int.Parse(needOnlyPc);

                i++;
            }
        }

        XmlNodeList taskNodes = xml.DocumentElement.SelectNodes("taskCondition");
        if (taskNodes != null)
        {
            maps = new int[taskNodes.Count];
            taskIds = new int[taskNodes.Count];
            taskStates = new int[taskNodes.Count];
            i = 0;
            foreach (XmlElement taskElement in taskNodes)
            {
                // All three attributes must be integers; a missing or malformed one throws and
                // stops the parse with the arrays only partly filled.
                int mapIdV = int.Parse(taskElement.GetAttribute("mapId"));
                int taskIdV = int.Parse(taskElement.GetAttribute("taskId"));
                int taskStateV = int.Parse(taskElement.GetAttribute("taskState"));

                maps[i] = mapIdV;
                taskIds[i] = taskIdV;
                taskStates[i] = taskStateV;

                i++;
            }
        }
    }
}
