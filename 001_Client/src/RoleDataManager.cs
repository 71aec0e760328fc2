/*
 * Maps a hero type to its body image name: types 1 and 10001 give "Body10001", types 2 and 10002
 * give "Body10002", and any other type gives an empty string.
 */
using UnityEngine;
using DG.Tweening;

public class RoleDataManager : Singleton<RoleDataManager>
{
	public RoleDataManager()
	{
	}

    public string GetRoleBodyName(int heroType)
    {
        string strRes = string.Empty;

        switch (heroType)
        {
            case 1:
            case 10001:
                strRes = "Body10001";
                break;
            case 2:
            case 10002:
                strRes = "Body10002";
                break;
        }

        return strRes;
    }
}
