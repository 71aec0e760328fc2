/// <summary>
/// Unity asset holding ConfigSerDataBase entries alongside the base text.
/// </summary>
public class SOLogicCsv : SOBase
{
	public ConfigSerDataBase[] list;
}
