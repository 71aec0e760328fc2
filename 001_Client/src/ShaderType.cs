/// <summary>
/// Shader presets applied to roles and the road.
/// </summary>
public enum ShaderType
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,
    /// <summary>
    /// 普通
    /// </summary>
    Normal = 1,

    /// <summary>
    /// 主角撞击-红
    /// </summary>
    RedBody = 2,
    /// <summary>
    /// 主角撞击-黄
    /// </summary>
    YellowBody = 3,
    /// <summary>
    /// 灰色
    /// </summary>
    RoadGrey = 4,//灰色

    /// <summary>
    /// Road textures for RoadShaderControl.InitSetShader, read by StageSceneManager.GetGrayTexture:
    /// 1 is shitouluGray1, any other value shitouluGray2.
    /// </summary>
    RoadTransfrom = 1,
    RoadTransfrom2 = 2,
}
