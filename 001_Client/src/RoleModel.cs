/*
 * Registers a handler for m_hero_add_score_toc that stores now_score on the global hero, then
 * broadcasts ScoreChange with the same value so listeners can refresh.
 */
using Client;

public class RoleModel : BaseModel<RoleModel>
{
    public RoleModel() : base()
	{

	}

    protected override void InitTocHandle()
	{
        AddTocHandle(typeof(m_hero_add_score_toc), this.TocHeroAddScore);
    }

    private void TocHeroAddScore(object obj)
    {
        m_hero_add_score_toc data = obj as m_hero_add_score_toc;

        Singleton<Global>.Instance.hero.score = data.now_score;

        EventManager.Send(EventIdx.ScoreChange, data.now_score);
    }
}
