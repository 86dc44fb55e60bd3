/*
 * Reuses the single-level reward template unchanged for the new-player activity.
 */
using ZaldaDor.Framework;
namespace ZaldaDor.Logic
{
    public class CActivityNewPlayerAward : CActivityAwardSingleLevel
    {
       public CActivityNewPlayerAward()
       {
 
       }
    }
}
