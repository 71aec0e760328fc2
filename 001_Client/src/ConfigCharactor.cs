/// <summary>
/// Config entry with a prefab string and a description string.
/// </summary>
public class ConfigCharactor : ConfigBase
{
	public string Prefab;

	public string Desc;
}
