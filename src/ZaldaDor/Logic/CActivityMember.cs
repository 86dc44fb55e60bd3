using ZaldaDor.Framework;
using ZaldaDor.Framework.Net;
using ZaldaDor.Framework.Module;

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
