/// <summary>
/// Config row naming a skybox and a sky model, with its position and per-axis scale.
/// </summary>
public class ConfigStageSky : ConfigBase {
    public string skyBox;
    public string skyModel;
    public float skyModelX;
    public float skyModelY;
    public float skyModelZ;
    public float skyModelScaX;
    public float skyModelScaY;
    public float skyModelScaZ;
}
