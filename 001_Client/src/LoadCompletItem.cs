using System;
using UnityEngine;

/// <summary>
/// 资源加载完毕的item
/// </summary>
public class LoadCompletItem
{
    /// <summary>
    /// 为空时，为背景图片
    /// </summary>
    public string key;

    /// <summary>
    /// 资源
    /// </summary>
    public UnityEngine.Object Prefab;
}
