namespace Client
{
    /// <summary>
    /// Stage kinds as the server names them (m_fight_start_toc.net_type); StageTypeMulti is the
    /// net match.
    /// </summary>
    public class stage_tab_type
    {
        public const int StageTypeMulti = 1;
    }
}
