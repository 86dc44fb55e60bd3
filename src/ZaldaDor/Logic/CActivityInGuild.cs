/*
 * Holds the join-guild reward package, rebuilt from a server data array, and marked accepted by
 * FreshAwardState after a claim.
 */
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 入会有礼
    /// </summary>
    public class CActivityInGuild : IActivityDetail
    {
        private CAwardInfo<int> m_awardInfo;

        public CActivityInGuild()
        {
            m_awardInfo = null;
        }

        protected override bool Deserial(CDataArray msg)
        {
            int index = 1;
            int state = msg.GetInt(++index, 0);
            int item_cnt = msg.GetInt(++index, 0);
            // With no items it returns false and keeps the old package, which on first load is
            // still null, so AwardPackage can return null and FreshAwardState needs a successful
            // Deserial first.
            if (item_cnt <= 0)
                return false;

            m_awardInfo = new CAwardInfo<int>();
            // Accepted is the fallback: 0 gives DisableAccept, 1 gives EnableAccept, and any other
            // code stays Accepted.
            m_awardInfo.AwardState = enumAwardState.Accepted;
            if (state == 0)
            {
                m_awardInfo.AwardState = enumAwardState.DisableAccept;
            }
            else if (1 == state)
            {
                m_awardInfo.AwardState = enumAwardState.EnableAccept;
            }

            for (int i = 0; i < item_cnt; i++)
            {
                m_awardInfo.SetAwardItem(
                    msg.GetInt(++index, 0), msg.GetInt(++index, 0), msg.GetInt(++index, 0)
                );
            }

            return true;
        }

        public override void FreshAwardState(int index)
        {
            m_awardInfo.AwardState = enumAwardState.Accepted;
        }

        public CAwardInfo<int> AwardPackage
        {
            get
            {
                return m_awardInfo;
            }
        }
    }
}
