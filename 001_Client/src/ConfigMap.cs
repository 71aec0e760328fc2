/*
 * Map row: prefab names, vertical offset, looping, width, scale, background music and effect
 * names.
 */
using System;

public class ConfigMap : ConfigBase
{
    /// <summary>
    /// Table name kept as a static string shared by all instances.
    /// </summary>
    public static string configFileName = "Map";

    public String Prefab;
    public String[] ExPrefabs;
    public float OffsetY;
    public bool Loop;
    /// <summary>
    /// 是否为刚登陆进新场景的地图
    /// </summary>
    public bool FirstFightMap;

    public String MapBgMusic;

    public float Width;
    public float Scale;

    public string[] MapEffect;
}
