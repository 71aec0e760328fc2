using System;

/// <summary>
/// 功能类链接
/// </summary>
public class ConfigFuncLink : ConfigBase
{
    /// <summary>
    /// icon  ref atlas
    /// </summary>
    public string iconName;
    /// <summary>
    /// atlas name
    /// </summary>
    public string atlas;
    /// <summary>
    /// link
    /// </summary>
    public string link;
    /// <summary>
    /// This gives "link#linkParam". When linkParam is null the result is "link#".
    /// </summary>
    public string linkStr
    {
        get {
            return string.Join("#", new String[] { link, linkParam });
        }
    }

    /// <summary>#分割的参数#分割
    /// 
    /// </summary>
    public string linkParam;

    public int funcConfigType;

    public int funcConfigId;
    /// <summary>
    ///  如果功能没有开，点击时提示的 文案
    /// </summary>
    public string notOpenTip;

    /// <summary>
    /// The first param is stored as it is and later ones are joined with ":". For example adding
    /// "a" then "b" gives "a:b". The ":" here is different from the "#" used in linkStr.
    /// </summary>
    public void AddParam(string param)
    {
        if(string.IsNullOrEmpty(linkParam))
        {
            linkParam = param;
        }
        else
        {
            linkParam = string.Join(":", new String[] { linkParam, param });
        }
    }

    /// <summary>
    /// 功能是否开启
    /// </summary>
    /// <returns></returns>
    public bool IsFuncOpen()
    {
        // This always reports the function as open; the config fields are not consulted.
        return true;
    }
}
