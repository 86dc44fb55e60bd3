/*
 * Defines the client-side achievement records and the per-user collection that groups them.
 * CAchItem holds list-level status, and CAchDetail holds progress and rewards for one achievement.
 * CAchItemList keeps one list per group, sorts each list so unclaimed completed items come first,
 * and offers lookups by position, by position among completed items, or by id.
 */
using System;
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    public class CAchItem
    {
        public int AchID;
        // 是否完成
        public bool isComp;
        // 分组
        public int group;
        // 是否领取
        public bool IsGot;
        
        public CAchItem()
        {
            AchID = 0;
            isComp = false;
            group = 0;
            IsGot = false;
        }

        /// <summary>
        /// Besides returning the text, each call writes it to the log file.
        /// </summary>
        public override string ToString()
        {
            string s = string.Format("AchID={0}, isComp={1}, group={2}, IsGot={3}",AchID, isComp?"true":"false", group, IsGot?"true":"false");
            IHelp.GetLogManager().LogFile(s);
            return s;
        }
    };

    /// <summary>
    /// Default totalStep is 1, so a blank detail with curStep 0 does not count as complete.
    /// </summary>
    public class CAchDetail
    {
        public int achID;
        // 进度
        public int curStep;
        // 总进度
        public int totalStep;
        //是否已领取过奖励
        public bool isDraw;
        // 类别
        public int titleID;
        // 物品列表
        public List<CAwardItem> awardList;

        public CAchDetail()
        {
            achID = 0;
            curStep = 0;
            totalStep = 1;
            titleID = 0;
            isDraw = false;
            awardList = new List<CAwardItem>();
        }

        public bool IsGetAward()
        { 
            return isDraw;
        }

        /// <summary>
        /// Compares progress to the target. For example, 3 of 5 is false, while 5 of 5 and 6 of 5
        /// are true. A totalStep of 0 makes any curStep of 0 or more complete.
        /// </summary>
        public bool IsComp()
        {
            return curStep >= totalStep;
        }
    };

    public class CAchItemList
    {
        public Dictionary<enumGroupType, List<CAchItem>> AchList;
        public bool IsFresh { get; set; }
        public CAchItemList()
        {
            AchList = new Dictionary<enumGroupType,List<CAchItem>>();
        }

        public void Clear()
        {
            AchList.Clear();
        }

        /// <summary>
        /// Returns 0 for a group that has no list.
        /// </summary>
        public int GetAllCout(enumGroupType group)
        {
            List<CAchItem> list = null;
            if (AchList.TryGetValue(group, out list))
            {
                return list.Count;
            }
            return 0;
        }

        public int GetCompCount(enumGroupType group)
        {
            List<CAchItem> list = null;
            if (!AchList.TryGetValue(group, out list))
            {
                return 0;
            }
            int count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                CAchItem item = list[i];
                if (item.isComp)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Sorts each group's list in place. IsFresh is set only when at least one group exists and
        /// is never cleared here.
        /// </summary>
        public void Sort()
        { 
            foreach(enumGroupType group in AchList.Keys)
            {
                AchList[group].Sort(SortFun);
            }
            if (AchList.Keys.Count > 0)
            {
                IsFresh = true;
            }
        }
        /// <summary>
        /// Completed but unclaimed items come first, in ascending id order. All other items follow,
        /// also in ascending id order. For example, id5 (complete, unclaimed), id2 (incomplete) and
        /// id1 (complete, claimed) sort as id5, id1, id2.
        /// </summary>
        public static int SortFun(CAchItem firstItem, CAchItem secondItem)
        {
            if (!firstItem.IsGot && firstItem.isComp && !secondItem.IsGot && secondItem.isComp)
            {
                if (firstItem.AchID > secondItem.AchID)
                {
                    return 1;
                }
                else if (firstItem.AchID == secondItem.AchID)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            if (!firstItem.IsGot && firstItem.isComp && (secondItem.IsGot || !secondItem.isComp))
            {
                return -1;
            }
            if (!secondItem.IsGot && secondItem.isComp && (firstItem.IsGot || !firstItem.isComp))
            {
                return 1;
            }

            if (firstItem.AchID > secondItem.AchID)
            {
                return 1;
            }
            else if (firstItem.AchID == secondItem.AchID)
            {
               return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Creates the group's list on first use. Items are appended without a duplicate check.
        /// </summary>
        public void AddItem(enumGroupType group, CAchItem item)
        {
            List<CAchItem> list = null;
            if (!AchList.TryGetValue(group, out list))
            {
                list = new List<CAchItem>();
                AchList.Add(group, list);
            }
            list.Add(item);
        }

        /// <summary>
        /// The index is a position in the list as last sorted. Returns null for an unknown group or
        /// an out-of-range index.
        /// </summary>
        public CAchItem FindItemByIndex(enumGroupType group, int index)
        {
            List<CAchItem> list = null;
            if (!AchList.TryGetValue(group,out list))
            {
                return null;
            }
            if (0 <= index && index < list.Count)
            {
                return list[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The index counts only completed items. For example, with [complete, incomplete,
        /// complete], index 1 returns the third entry. Returns null when there are not enough
        /// completed items.
        /// </summary>
        public CAchItem FindCompItemByIndex(enumGroupType group, int index)
        {
            List<CAchItem> list = null;
            if (!AchList.TryGetValue(group, out list))
            {
                return null;
            }
            int count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                CAchItem item = list[i];
                if (item.isComp)
                {
                    if (count == index)
                    {
                        return item;
                    }
                    count++;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first item with the id, searching groups in dictionary enumeration order, or
        /// null when none matches.
        /// </summary>
        public CAchItem FindItemByID(int achID)
        {
            foreach (KeyValuePair<enumGroupType, List<CAchItem>> pair in AchList)
            {
                List<CAchItem> list = pair.Value;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].AchID == achID)
                    {
                        return list[i];
                    }
                }
            }
            return null;
        }
    };
}
