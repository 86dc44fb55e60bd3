/*
 * Placeholder discount activity; its Deserial reads nothing and always reports the data ready.
 */
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    /*CActivityTreviDiscount*/
    public class CActivityTreviDiscount : IActivityDetail
    {
        public CActivityTreviDiscount()
        {

        }

        protected override bool Deserial(CDataArray msg)
        {
            return true;
        }
    }
}
