/*
 * Builds a random role name by joining one trimmed first name with one trimmed second name, each
 * picked from the ConfigRoleName table.
 */
using System.Collections.Generic;
//随机产生角色名称
public class RoleNameMaker: Singleton<RoleNameMaker>
{
    string[] _firstNameArry;
    string[] _lastNameArry;
    void InitNames()
    {
        ConfigRoleName[] roleConfigs=Singleton<ConfigManager>.Instance.GetAllConfig<ConfigRoleName>();
        int len=roleConfigs.Length;
        ConfigRoleName roleConfig;
        List<string> firstNamelist = new List<string>();
        List<string> lastNamelist = new List<string>();
        for (int i = 0; i < len; i++)
        {
            roleConfig=roleConfigs[i];
            // An entry with an empty FirstName or SecondName adds nothing to that list, so the two
            // lists can differ in length.
            if (!string.IsNullOrEmpty(roleConfig.FirstName))
            {
                firstNamelist.Add(roleConfig.FirstName);
            }
            if (!string.IsNullOrEmpty(roleConfig.SecondName))
            {
                lastNamelist.Add(roleConfig.SecondName);
            }
        }

        _firstNameArry= firstNamelist.ToArray();
        _lastNameArry = lastNamelist.ToArray();

    }

    public string OnAutoName()
    {
        // The lists are loaded on first use and reloaded after Clean. Each list needs at least one
        // entry for a pick to succeed.
        if (_firstNameArry == null)
            InitNames();
        return _firstNameArry[UnityEngine.Random.Range(0, _firstNameArry.Length)].Trim()
            + _lastNameArry[UnityEngine.Random.Range(0, _lastNameArry.Length)].Trim();
    }

    public void Clean()
    {
        _firstNameArry=null;
        _lastNameArry=null;
    }
}
