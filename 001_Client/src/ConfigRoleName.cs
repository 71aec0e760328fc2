/// <summary>
/// Config entry with two name parts, FirstName and SecondName.
/// </summary>
public class ConfigRoleName : ConfigBase
{
	public string FirstName;

	public string SecondName;
}
