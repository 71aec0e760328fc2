/*
 * Item record that adds an effect prefab name and a scale.
 */
using System;

public class ConfigEffect : BaseItemVo
{
    public String Prefab;
    public float Scale;
}
