using ZaldaDor.Logic;

namespace ZaldaDor.DanceMode
{
    /// <summary>
    /// Score: the song is one scored part, the roles keep their spots, and the result ranks by
    /// score alone.
    /// </summary>
    public class CDanceMode_Score : CDanceMode_Normal
    {
        protected override void OnSectionChanged()
        {
        }

        protected override int DanceResultSortFunctor(CRoleBeatKeyData_Total lhs, CRoleBeatKeyData_Total rhs)
        {
            return CSortTemplete.SortFunctor<int>(new SortKeyInfo<int>(lhs.score, rhs.score, false));
        }
    }
}
