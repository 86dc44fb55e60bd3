/*
 * Stores the level-up rewards received from the server and opens the reward window for each level
 * the player has passed. Rewards are indexed by level, then by LevelUpAwardType, into
 * LevelUpAwardList objects created on demand. RequestAwardInfo sends the list request, and
 * ResponseAwardInfo parses the reply into that table. OldLevel and Currentlevel bracket the levels
 * still to show. TryOpenUI walks upward from OldLevel to the first level with Level-type rewards
 * and shows the window; CloseUI then moves past that level and searches again.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Thread;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;

namespace ZaldaDor.Logic
{
    public class LevelUpAwardList
    {
        public List<CAwardItem> AwardList;
        public LevelUpAwardList()
        {
            AwardList = new List<CAwardItem>();
        }
        /// <summary>
        /// An exact duplicate (same config id, amount and validity) is ignored; entries differing
        /// in any one of these are kept as separate items.
        /// </summary>
        public void Add(int configId, int count, int validation)
        {
            CAwardItem item = AwardList.Find((CAwardItem curItem)=>{
                return curItem.ConfigId == configId 
                    && curItem.Amount == count 
                    && curItem.Valid == validation;
            });

            if(null != item)
            {
                return;
            }

            item = new CAwardItem(configId, count, validation);
            AwardList.Add(item);
        }
        public CAwardItem GetItemByID(int id)
        {
            return null;
        }
        /// <summary>
        /// There is no bounds check, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CAwardItem GetItemByIndex(int index)
        {
            return AwardList[index];
        }
        public int Count
        {
            get
            {
                return AwardList.Count;
            }
        }
        public void Clear()
        {
            AwardList.Clear();
        }
 
    }

    public class LevelUpAwardGroup
    {
        public Dictionary<LevelUpAwardType, LevelUpAwardList> AwardInfo;
        public LevelUpAwardGroup()
        {
            AwardInfo = new Dictionary<LevelUpAwardType,LevelUpAwardList>();
        }
        /// <summary>
        /// A type seen for the first time gets a new empty list that is stored, so the result is
        /// never null.
        /// </summary>
        public LevelUpAwardList GetAwardList(LevelUpAwardType destType)
        {
            LevelUpAwardList list = null;
            if (AwardInfo.ContainsKey(destType))
            {
                list = AwardInfo[destType];
            }
            else
            {
                list = new LevelUpAwardList();
                AwardInfo[destType] = list;
            }

            return list;
        }
        public void Clear()
        {
            var it = AwardInfo.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Value.Clear();
            }
            AwardInfo.Clear();
        }
    }

    public class CLeveluprewardConfig : IMonoCtrllor
    {
        static private CLeveluprewardConfig s_Instance;
        static public CLeveluprewardConfig GetInstance()
        {
            if (null == s_Instance)
            {
                s_Instance = new CLeveluprewardConfig();
            }

            return s_Instance;
        }

        public void RequestAwardInfo()
        {
            CDataArray args = new CDataArray();
            args.Push((int)CustomClient.CustomClient_LeveLUp_Award_List);
            args.Flush();
        }

        /// <summary>
        /// Slot 0 is not read. Slot 1 holds the entry count, followed by five ints per entry: type,
        /// level, config id, amount and validity. With a count of 2, the entries are read from
        /// slots 2-6 and 7-11.
        /// </summary>
        public void ResponseAwardInfo(CDataArray msg)
        { 
            if(null == msg)
            {
                return;
            }

            int idx = 0;
            int count = msg.GetInt(++idx, 0);
            for (int i = 0; i < count; i++)
            {
                // The type is truncated to a byte before the enum cast.
                LevelUpAwardType type = (LevelUpAwardType)(byte)msg.GetInt(++idx, 0);
                int level = msg.GetInt(++idx, 0);
                int configId = msg.GetInt(++idx, 0);
                int amount = msg.GetInt(++idx, 0);
                int valid = msg.GetInt(++idx, 0);

                // Entries are added to the existing table, so a second reply without OnReset
                // merges with the first, and Add drops exact duplicates.
                LevelUpAwardList list = _GetAwardListInternal(level, type);
                list.Add(configId, amount, valid);
            }

            
        }


        public override void OnReset()
        {
            base.OnReset();
            m_LevelUpAward.Clear();
        }



        /// <summary>
        /// The lookup stores empty group and list entries as a side effect; an empty list is
        /// returned as null.
        /// </summary>
        public LevelUpAwardList GetAwardInfo(int level, LevelUpAwardType type)
        {
            LevelUpAwardList list = _GetAwardListInternal(level, type);

            if (list.AwardList.Count <= 0)
            {
                return null;
            }

            return list;
        }

        LevelUpAwardList _GetAwardListInternal(int level, LevelUpAwardType type)
        {

            LevelUpAwardGroup awardGroup = null;
            if (m_LevelUpAward.ContainsKey(level))
            {
                awardGroup = m_LevelUpAward[level];
            }
            else
            {
                awardGroup = new LevelUpAwardGroup();
                m_LevelUpAward[level] = awardGroup;
            }
            return awardGroup.GetAwardList(type);
        }

        private CLeveluprewardConfig()
        {
			m_LevelUpAward = new Dictionary<int, LevelUpAwardGroup>();
            m_ProcessedLevel = 0;

        }

        private Dictionary<int, LevelUpAwardGroup> m_LevelUpAward;

        /// <summary>
        /// The level whose rewards TryOpenUI last chose to show, set through the private setter of
        /// ProcessedLevel.
        /// </summary>
        public int m_ProcessedLevel;

        /// <summary>
        /// Example: OldLevel 3, Currentlevel 6, rewards only at level 5. Level 4 has none, so
        /// OldLevel becomes 4. Level 5 then sets ProcessedLevel to 5 and shows the window, and
        /// OldLevel stays 4 until CloseUI increments it.
        /// </summary>
        public void TryOpenUI()
        { 
            

            while (OldLevel < Currentlevel)
            {
                ProcessedLevel = OldLevel + 1;
                LevelUpAwardList list = GetAwardInfo(ProcessedLevel, LevelUpAwardType.Level);
                if (null != list && list.AwardList.Count > 0)
                {
                    // When OldLevel is at least level_eight minus one (config default 0, giving
                    // -1), the user guide rechecks its level-open data.
                    if (OldLevel >= int.Parse(CMiscConfig.GetInstance().GetValue("level_eight","0")) - 1)
                    {
                        UserGuideManager.Instance.CheckLevelOpenData();
                    }
                    // The window is shown unless a valid proxy is configured and the channel's
                    // DisableMember value is nonzero; CloseUI uses the same test when hiding.
                    // Either way the method returns after the first rewarded level, without
                    // advancing OldLevel.
                    if (!CNetServerConfig.GetInstance().IsValidProxy() || CMiscHelp.ToInt(CChannelManager.GetInstance().GetChannelVal("DisableMember"), 0) == 0)
                    {
                        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_LevelUpReward);
                    }
                    return;
                }
                OldLevel = OldLevel + 1;
            }
        }

        public int ProcessedLevel
        {
            get { return m_ProcessedLevel; }
            private set { m_ProcessedLevel = value; }
        }

        public void CloseUI()
        {
            if(!CNetServerConfig.GetInstance().IsValidProxy() || CMiscHelp.ToInt(CChannelManager.GetInstance().GetChannelVal("DisableMember"), 0) == 0)
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_LevelUpReward);
            }
            
            
            // Moves past the level just shown, e.g. from 4 to 5 in the TryOpenUI example; with
            // Currentlevel 6, TryOpenUI then checks level 6.
            ++OldLevel;

            if (OldLevel >= Currentlevel)
                return;


            TryOpenUI();
        }

        //当前等级
        public Int32 Currentlevel {get;set;}
        //上次记录的等级
        public Int32 OldLevel { get; set; }

        /// <summary>
        /// Sets both levels to the main role's current Level, so nothing is pending.
        /// SetCurrentOutLev updates only Currentlevel, which leaves the gap that TryOpenUI walks.
        /// </summary>
        public void SetCurrentEnterOutLev()
        {
            int nCurrLev = IHelp.GetMainRole().GetNetProperty().GetInt("Level",0);
            OldLevel = nCurrLev;
            Currentlevel = nCurrLev;
        }

        public void SetCurrentOutLev()
        {
            int nCurrLev = IHelp.GetMainRole().GetNetProperty().GetInt("Level",0);
            Currentlevel = nCurrLev;
        }

        /// <summary>
        /// Pending rewards are opened only while the current level is named personal.
        /// </summary>
        public void DelayOpen()
        {
            if (OldLevel < Currentlevel && CLevelManager.GetInstance().IsLevel("personal"))
            {
                TryOpenUI();
            }
        }
    }
}
