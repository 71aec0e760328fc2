/// <summary>
/// Static LoadLogicConf hook that returns null for every name as written.
/// </summary>
public class SOManager{

    public static ConfigSerDataBase[] LoadLogicConf(string confName)
    {
        return null;
    }
}
