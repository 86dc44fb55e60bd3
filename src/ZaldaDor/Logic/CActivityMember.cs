/*
 * Placeholder member activity whose Deserial reads nothing and always reports the data ready.
 */
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    public class CActivityMember : IActivityDetail
    {
        public CActivityMember()
        {

        }

        protected override bool Deserial(CDataArray msg)
        {
            return true;
        }
    }
}
