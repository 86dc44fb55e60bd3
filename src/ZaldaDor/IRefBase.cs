/*
 * A reference counter with hooks. AddRef increments and then calls OnAddRef. Release decrements
 * and calls OnRelease, unless the count fell below zero, in which case it logs an error instead.
 * Both return the new count.
 */
namespace ZaldaDor
{
    public class IRefBase
    {
        public IRefBase()
        {
            m_ref = 0;
        }

        public int AddRef()
        {
            int curRef = ++m_ref;

            OnAddRef();

            return curRef;
        }

        public int Release()
        {
            int curRef = --m_ref;

            // For example, a count of 0 becomes -1: an error is logged, OnRelease is skipped, and
            // the count stays at -1.
            if (0 > curRef)
            {
                IHelp.GetLogManager().LogError("CResIssue.Release Less Then 0!!");
            }
			else
			{
				OnRelease();
			}

            return curRef;
        }

        public int GetRefVal()
        {
            return m_ref;
        }

        protected virtual void OnAddRef()
        {

        }

        protected virtual void OnRelease()
        {

        }
        private int m_ref;
    }

}
