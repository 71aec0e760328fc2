/// <summary>
/// Camera tuning values. nearDistance is expected to stay below farDistance.
/// </summary>
public class ConfigMsCamera : ConfigBase
{
    public float farDistance;						    // Camera must go no further than this

    public float nearDistance;						    // Camera must stay at least this distance from the target

    public float desiredDistance;					    // Develop this

    public float mouseX;							    // Our X mouse offset

    public float mouseY;							    // Out Y mouse offset

    public float heightOffset;						    // This will increase target height off the ground

    public float rotationX;							    // Our camera rotation
}
