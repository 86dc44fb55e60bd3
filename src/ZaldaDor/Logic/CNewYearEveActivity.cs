/*
 * Tracks whether the New Year's Eve reward was taken: slot 2 equal to 1 means accepted, and
 * FreshAwardState sets the flag after a claim.
 */
using ZaldaDor.Framework;
namespace ZaldaDor.Logic
{
    public class CNewYearEveActivity : IActivityDetail
    {
        private bool m_award_has_accepted;

        public CNewYearEveActivity()
        {
            m_award_has_accepted = false;
        }

        public bool HasAccepted
        {
            get { return m_award_has_accepted; }
        }

        protected override bool Deserial(CDataArray msg)
        {
            int index = 1;
            m_award_has_accepted = msg.GetInt(++index, 0) == 1;
            return true;
        }


        public override void FreshAwardState(int index)
        {
            m_award_has_accepted = true;
        }
    }
}
