using UnityEngine;

/// <summary>
/// A single named value from the stage parameter table.
/// </summary>
public class ConfigStageParam : ConfigBase {
	public string Value;
}
