/// <summary>
/// A single named value from the stage parameter table.
/// </summary>
public class ConfigStageParam : ConfigBase {
	public string Value;

	/// <summary>
	/// Row ids of the named parameters.
	/// </summary>
	public enum Type {
		SpeedTwoPerfectComTime = 3,
		SpeedTipPosX = 4,
		SpeedTipPosY = 5,
		ChangeColorTipPosX = 6,
		ChangeColorTipPosY = 7,
	}
}
