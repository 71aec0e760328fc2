using UnityEngine;

/// <summary>
/// 资源加载完毕的item
/// An engine object, so that list loads can hand it to a LoadAssetFinish callback.
/// </summary>
public class LoadCompletItem : UnityEngine.Object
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
