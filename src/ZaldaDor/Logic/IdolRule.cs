/*
 * Holds the rule text and reward item lists for the idol ranking, in separate parts for top-ten
 * rewards, daily rewards and other notes.
 */
using System.Collections.Generic;



namespace ZaldaDor.Logic
{
    public class IdolRule
    {
        public string top10ListDesc = string.Empty; //前十规则说明
        public List<IdolAwardListItem> top10AwardtemList = new List<IdolAwardListItem>(); //前十奖励item列表

        public string everyDaydesc = string.Empty;//每日奖励规则说明
        public List<IdolAwardListItem> everydayAwardList = new List<IdolAwardListItem>();//每日奖励item列表

        public string otherdesc = string.Empty;//其他信息

        /// <summary>
        /// Resets the texts to empty and empties the lists in place, so the same list objects are
        /// kept.
        /// </summary>
        public void Clear()
        {
            top10ListDesc = string.Empty;
            top10AwardtemList.Clear();
            everyDaydesc = string.Empty;
            everydayAwardList.Clear();
            otherdesc = string.Empty;
        }
    }


    public class IdolAwardListItem
    {
        public string title = string.Empty;//rank 标题 默认值为“排行”
        public List<int> configId = new List<int>();
        public List<string> numList = new List<string>(); //可能（1~3）,也可能是个数字
    }
}
