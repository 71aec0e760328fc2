/*
 * Serializable Unity asset storing keyed XML actions, each a list of named nodes with key and
 * value string arrays.
 */
using System.Collections.Generic;
[System.Serializable]
public class ActionXmlData
{
    public XmlNodeData[] actionNode;
    public string key;
}

[System.Serializable]
public class XmlNodeData
{
    public string Name;
    public string[] keys;
    public string[] values;
}

public class SOLogicXmlAction : SOBase
{
    public List<ActionXmlData> xml;
}
