/// <summary>
/// Holds filter words split from a text on commas, with no trimming.
/// </summary>
public class WordFilterData : SOBase
{
    public string[] filterWords;

    public void ParseTxtToData(string txt)
    {
        filterWords = txt.Split(','); 
    }
}
