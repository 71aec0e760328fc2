/// <summary>
/// Config row with a star threshold, index and star text, and three rank times.
/// </summary>
public class ConfigStarStageOpen : ConfigBase
{
    public int OpenStar;
    public string Index;
    public string Star;
    public float RankTime1;		//1星
    public float RankTime2;		//2星
    public float RankTime3;		//3星
}
