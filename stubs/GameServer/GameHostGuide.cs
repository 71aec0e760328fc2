// Stand-in for the game's server: the guide records kept per role.
using Client;

namespace GameServer
{
    public partial class GameHost
    {
        /// <summary>
        /// Guide rows 1 and 2 are the guide stages (2500, 2501) a role plays in turn.
        /// </summary>
        private const int GuideStageCount = 2;

        private void InitGuide()
        {
            On<m_guide_store_tos>(GuideStore);
            On<m_guide_finish_tos>(GuideFinish);
        }

        /// <summary>
        /// Stores one record and echoes it, so the client sets it only once the server has it.
        /// </summary>
        private void GuideStore(Session session, m_guide_store_tos tos)
        {
            p_kvi record = session.Role.Guide.Find(r => r.key == tos.key);
            if (record == null)
            {
                record = new p_kvi();
                record.key = tos.key;
                session.Role.Guide.Add(record);
            }
            record.value = tos.value;
            m_guide_store_toc toc = new m_guide_store_toc();
            toc.succ = true;
            toc.key = tos.key;
            toc.value = tos.value;
            session.Send(toc);
            Program.Log("m_guide_store_tos " + session + " key=" + tos.key + " value=" + tos.value);
        }

        /// <summary>
        /// A guide stage is done; the next one, if any, is offered.
        /// </summary>
        private void GuideFinish(Session session, m_guide_finish_tos tos)
        {
            session.Role.GuideDone++;
            m_guide_finish_toc toc = new m_guide_finish_toc();
            toc.succ = true;
            session.Send(toc);
            Program.Log("m_guide_finish_tos " + session + " -> " + session.Role.GuideDone + " guide stage(s) done");
            OfferGuide(session);
        }

        private void OfferGuide(Session session)
        {
            if (session.Role.GuideDone < GuideStageCount)
            {
                m_guide_new_id_toc offer = new m_guide_new_id_toc();
                offer.guide_id = session.Role.GuideDone + 1;
                session.Send(offer);
            }
        }
    }
}
