/*
 * Placeholder detail with no data: Deserial reads nothing and always succeeds.
 */
namespace ZaldaDor.Logic
{
    //  这是一个比较特别的活动，没有数据部分
    //  标记某些活动尚未启动、或者尚未实装（只有活动ID和一个类型）
    //  这么做，是为了避开策划制作时、活动数据尚不确定的问题。
    public class CWaitForMore : IActivityDetail
    {
        public CWaitForMore()
        { }

        protected override bool Deserial(CDataArray msg)
        {
            return true;
        }
    }
}
