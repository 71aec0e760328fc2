/*
 * Parses the server-list XML into ServerNode entries filtered by the current agent ID, and holds
 * version numbers that can be compared. Analyse walks the root's children. A serverlist element
 * yields the game version, the select list and the servers. A serverIndex element fills
 * LoginManager.ServerIndexDic, and a testserverlist element is skipped. UpdateServerList,
 * getServerNode and serverList then work on the servers list that Analyse fills.
 */
using System.Collections.Generic;
using System.Xml;
using System;

public class ServerNode
{
    /// <summary>
    /// -1 marks a value not read yet. Analyse overwrites is_new, is_hot and isActive from required
    /// attributes, while status keeps -1 when its attribute is absent.
    /// </summary>
    public int is_new = -1;
    public int is_hot = -1;
    public int Index;
    public int server_ID;
    public string server_name;
    public string serverIp;
    public int status = -1;
    public int isOpenCharge;
    public string error_url;
    public string[] agentList;
    public string[] unOpenAgentList;
    public string msg = string.Empty;
    public string showVersion;
    public int isActive = 1;
    public string ipFilter;
    public string newComer_url;
    public int open_time;
    private List<RoleNode> _roleNodeList;
}

public class RoleNode
{
    public int roleId;
    public int level;
}


public class GameVersion
{
    public int Main;
    public int Sub;
    public int Tiny;

    //初始化
    public GameVersion() { }
    public GameVersion(GameVersion gam)
    {
        Main = gam.Main;
        Sub = gam.Sub;
        Tiny = gam.Tiny;
    }

    /// <summary>
    /// "1.2.3" gives Main 1, Sub 2, Tiny 3. A string without exactly three dot-separated parts
    /// gives 0.0.0, and a non-numeric part throws FormatException.
    /// </summary>
    public static GameVersion AnalyseVersion(string version)
    {

        GameVersion newVersion = new GameVersion();

        char[] delimiterSN = { '.' };
        string[] versions = version.Split(delimiterSN);
        if (versions.Length == 3)
        {
            newVersion.Main = Convert.ToInt32(versions[0]);
            newVersion.Sub = Convert.ToInt32(versions[1]);
            newVersion.Tiny = Convert.ToInt32(versions[2]);

        }
        return newVersion;
    }


    /// <summary>
    /// Equals compares references while == compares the three numbers, so two equal versions can be
    /// == and still not Equals.
    /// </summary>
    public override bool Equals(object obj)
    {
        return ReferenceEquals(this, obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {

        return Main + "." + Sub + "." + Tiny;

    }

    //判断版本是否相等
    public static bool operator ==(GameVersion gv0, GameVersion gv1)
    {
        // Two nulls are equal, and null against a version is not equal.
        if (ReferenceEquals(gv0, null) || ReferenceEquals(gv1, null))
            return ReferenceEquals(gv0, gv1);
        return gv0.Main == gv1.Main && gv0.Sub == gv1.Sub && gv0.Tiny == gv1.Tiny;
    }

    //判断两个版本大小
    public static bool operator >(GameVersion gv0, GameVersion gv1)
    {

        // Compares Main, then Sub, then Tiny. For example, 1.10.0 > 1.9.5 is true because Sub 10
        // is greater than 9, and equal versions give false.
        if (gv0.Main > gv1.Main)
            return true;
        else if (gv0.Main < gv1.Main)
            return false;

        if (gv0.Sub > gv1.Sub)
            return true;
        else if (gv0.Sub < gv1.Sub)
            return false;

        return gv0.Tiny > gv1.Tiny;

    }

    public static bool operator !=(GameVersion gv0, GameVersion gv1)
    {

        return !(gv0 == gv1);

    }
    public static bool operator <(GameVersion gv0, GameVersion gv1)
    {
        // Always throws, so ordering checks must be written with >.
        throw new Exception("nerver use this function!");
    }



}
public class ServerlistAnalyse
{

    string mUpdatePath = string.Empty;   //资源服务器

    GameVersion mGameVersion;
    string mURl = string.Empty;    //更新
    public string SelectServerList = string.Empty;
    List<ServerNode> servers = new List<ServerNode>();

    public string GiftInfoURL = string.Empty; //下载礼包兑换码地址
    public bool ActiveCodeOpen = true;

    /// <summary>
    /// Returns true only when a serverlist element was found. Parsed servers are appended to the
    /// existing list.
    /// </summary>
    public bool Analyse(string xml)
    {
        XmlDocument xdoc = new XmlDocument();
        xdoc.LoadXml(xml);
        bool isRight = false;

        foreach (XmlNode iter in xdoc.DocumentElement.ChildNodes)
        {
            if (iter.Name == "serverlist")
            {
                // The version, the selectlist and each server's attributes are read without null
                // checks, so a missing one throws NullReferenceException. Only status and
                // open_time are optional.
                mGameVersion = GameVersion.AnalyseVersion(iter.Attributes["version"].Value);

                SelectServerList = iter.Attributes["selectlist"].Value;

                if (iter.HasChildNodes)
                {
                    bool isAgentListed = false;
                    int agentLen = 0;
                    string agentId = Singleton<Global>.Instance.agentID.ToString();
                    int len = iter.ChildNodes.Count;
                    int serverIndex = 0;
                    string strOpenTime = string.Empty;
                    string[] openTimeParts;
                    XmlNode child;
                    ServerNode node;
                    for (int i = 0; i < len; i++)
                    {
                        child = iter.ChildNodes.Item(i);
                        if (child.Name == "server")
                        {
                            isAgentListed = false;
                            node = new ServerNode();
                            node.server_name = child.Attributes["server_name"].Value;
                            node.server_ID = System.Convert.ToInt32(child.Attributes["server_ID"].Value);
                            // Both URLs are built by appending a fixed script path to the
                            // error_url attribute.
                            node.error_url = child.Attributes["error_url"].Value + "/web/api/player_error.php";
                            node.newComer_url = child.Attributes["error_url"].Value + "/web/api/newcomer_log.php";
                            node.is_new = Convert.ToInt32(child.Attributes["new"].Value);
                            node.is_hot = Convert.ToInt32(child.Attributes["hot"].Value);
                            node.isActive = Convert.ToInt32(child.Attributes["isActive"].Value);
                            node.isOpenCharge = Convert.ToInt32(child.Attributes["isOpenCharge"].Value);
                            node.agentList = child.Attributes["agentList"].Value.Split(',');
                            node.unOpenAgentList = child.Attributes["unOpenAgentList"].Value.Split(',');
                            node.msg = child.Attributes["msg"].Value;

                            if (child.Attributes["status"] != null)
                                node.status = Convert.ToInt32(child.Attributes["status"].Value);

                            node.serverIp = child.Attributes["game"].Value;
                            if (child.Attributes["open_time"] != null)
                            {
                                strOpenTime = child.Attributes["open_time"].Value;
                                if (!string.IsNullOrEmpty(strOpenTime))
                                {

                                    // open_time is six dash-separated integers: year, month, day,
                                    // hour, minute and second. They are turned into an int by
                                    // TimeUtil.ConvertDateTimeInt, and any other part count leaves
                                    // open_time at 0.
                                    openTimeParts = strOpenTime.Split('-');
                                    if (openTimeParts.Length == 6)
                                        node.open_time = TimeUtil.ConvertDateTimeInt(new DateTime(int.Parse(openTimeParts[0]), int.Parse(openTimeParts[1]), int.Parse(openTimeParts[2]), int.Parse(openTimeParts[3]), int.Parse(openTimeParts[4]), int.Parse(openTimeParts[5])));
                                }
                            }

                            // A server is kept only if its comma-separated agentList contains the
                            // current agent ID as an exact string. Kept servers get a 1-based
                            // Index in document order, so skipped servers leave no gaps.
                            agentLen = node.agentList.Length;
                            if (agentLen > 0)
                            {
                                for (int j = 0; j < agentLen; j++)
                                {
                                    if (node.agentList[j] == agentId)
                                    {
                                        isAgentListed = true;
                                        break;
                                    }
                                }
                            }
                            if (isAgentListed)
                            {
                                serverIndex++;
                                node.Index = serverIndex;
                                servers.Add(node);
                            }
                        }
                    }
                }
                isRight = true;
            }
            else if (iter.Name == "testserverlist")
            {
                // A testserverlist element contributes nothing: the loop moves on whether or not
                // it has children.
                if (iter.HasChildNodes)
                {
                    continue;
                }
            }
            else if (iter.Name == "serverIndex")
            {
                if (iter.HasChildNodes)
                {
                    int len = iter.ChildNodes.Count;
                    string[] agentIdTexts = null;
                    int value = 0;
                    int agentId = 0;

                    XmlNode child;
                    XmlAttributeCollection atts;

                    for (int i = 0; i < len; i++)
                    {
                        child = iter.ChildNodes.Item(i);
                        if (child.Name == "index")
                        {
                            atts = child.Attributes;
                            // Each index element maps every agent ID in its agengtList attribute
                            // to val. A later element with the same agent ID overwrites the
                            // earlier value, and a non-numeric ID throws FormatException.
                            agentIdTexts = atts["agengtList"].Value.Split(',');
                            value = Convert.ToInt32(atts["val"].Value);
                            if (agentIdTexts != null)
                            {
                                foreach (string temp in agentIdTexts)
                                {
                                    agentId = Convert.ToInt32(temp);
                                    if (Singleton<LoginManager>.Instance.ServerIndexDic.ContainsKey(agentId))
                                    {
                                        Singleton<LoginManager>.Instance.ServerIndexDic[agentId] = value;
                                    }
                                    else
                                    {
                                        Singleton<LoginManager>.Instance.ServerIndexDic.Add(Convert.ToInt32(temp), value);
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        return isRight;
    }

    private void IpFilterHandler(string ip, object obj)
    {
        // The cast accepts a ServerNode or null, and any other type throws InvalidCastException.
        // The ipFilter is split on ';', and the first exact match puts the node at the front of
        // servers.
        ServerNode node = (ServerNode)obj;
        if (node != null)
        {
            string ipFilter = node.ipFilter;
            if (!string.IsNullOrEmpty(ipFilter))
            {
                string[] ips = ipFilter.Split(';');
                for (int i = 0; i < ips.Length; i++)
                {
                    if (ips[i] == ip)
                    {
                        servers.Insert(0, node);
                        break;
                    }
                }
            }
        }
    }

    public void UpdateServerList()
    {

        //select server list by agent
        string agentId = Singleton<Global>.Instance.agentID.ToString();
        // Rebuilds servers from nodes whose agentList holds the current agent ID. The inner loop
        // has no break, so an ID listed twice adds the node twice, and Index values are not
        // renumbered.
        List<ServerNode> serverList = new List<ServerNode>();

        ServerNode node;
        string[] agentList;
        for (int i = 0; i < servers.Count; i++)
        {
            node = servers[i];

            agentList = node.agentList;
            for (int j = 0; j < agentList.Length; j++)
            {
                if (agentId == agentList[j])
                {
                    serverList.Add(node);

                }
            }
        }
        servers = serverList;
    }

    public GameVersion gameversion
    {
        get
        {
            return mGameVersion;
        }
    }

    public string LinkURL
    {
        get
        {
            return mURl;
        }
    }


    public List<ServerNode> serverList
    {
        get
        {
            return servers;
        }
    }

    /// <summary>
    /// Linear search that returns the first node with this ID, or null if none matches.
    /// </summary>
    public ServerNode getServerNode(int serverID)
    {
        foreach (ServerNode node in servers)
        {
            if (node.server_ID == serverID)
            {
                return node;
            }
        }

        return null;
    }

    public string updatepath
    {
        get
        {
            return mUpdatePath;
        }
    }



}
