/*
 * Holds client-side state for a wheel lottery on one shared instance: the prize list, the
 * used-slot list, the per-draw cost table and a feed of recent winners, all parsed from server
 * messages. A state field moves from Initial through WaitAwardList, Waiting, WaitLotteryResult and
 * the three wheel-animation states. RequestAwardListInfo, RefreshLotteryUI and FreshLotteryResult
 * drive that state forward, and CheckLotteryState reports whether a new action may start. The OK
 * flags tell callers which responses have arrived, and InitLotteryData clears two of them.
 */
using ZaldaDor;
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class CLottery
    {
        /// <summary>
        /// Members after WaitLotteryResult take the next values in turn, so Waiting is 3,
        /// WheelAnimBegin 4, WheelAnimRunning 5, WheelAnimEnd 6 and Max 7.
        /// </summary>
        public enum enumLotteryState
        {
            enumLotteryState_Initial = 0,
            enumLotteryState_WaitAwardList = 1,
            enumLotteryState_WaitLotteryResult = 2,    // Wait lottery result
            enumLotteryState_Waiting,
            enumLotteryState_WheelAnimBegin,
            enumLotteryState_WheelAnimRunning,
            enumLotteryState_WheelAnimEnd,

            enumLotteryState_Max,
        }

        /// <summary>
        /// One prize slot; _index is the 0-based key it is stored under in the award list.
        /// </summary>
        public class stAwardInfo
        {
            public stAwardInfo(int index, int goodsId, int count )
            {
                _index    = index;
                _count    = count;    
                _goodsId  = goodsId;
            }
            public int _index;   
            public int _count;
            public int _goodsId;
            
        }
        /// <summary>
        /// Cost of one draw, stored in the cost table under lottery_count, the draw number it
        /// applies to.
        /// </summary>
        public class stAwardCost
        {
            public int lottery_count;
            public int cost_ticket_id;
            public int cost_ticket_count;
            public int cost_gold;
            public int cost_diamond;

            public stAwardCost(int count, int ticket_id, int ticket_count, int gold, int diamond)
            {
                lottery_count = count;
                cost_ticket_id = ticket_id;
                cost_ticket_count = ticket_count;
                cost_gold = gold;
                cost_diamond = diamond;
            }

            /// <summary>
            /// Picks the payment in a fixed priority order. The ticket item wins when both its id
            /// and count are non-zero and the player owns at least that many. Gold comes next when
            /// non-zero and the GCash balance covers it, then diamonds whenever a diamond cost is
            /// set, with no balance check; otherwise the result is Free. Example: ticket 0, gold
            /// 100 with 50 GCash and diamond 20 gives Diamond.
            /// </summary>
            public enumLotteryCostType CostType
            {
                get
                {
                    if (cost_ticket_count != 0 && cost_ticket_id != 0
                        && CPropManager.GetInstance().GetPropAmount(cost_ticket_id) >= cost_ticket_count)
                    {
                        return enumLotteryCostType.enumLotteryCostType_Item;
                    }

                    if (cost_gold != 0
                        && IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0L) >= cost_gold)
                    {
                        return enumLotteryCostType.enumLotteryCostType_Gold;
                    }

                    if (cost_diamond != 0)
                    {
                        return enumLotteryCostType.enumLotteryCostType_Diamond;
                    }

                    return enumLotteryCostType.enumLotteryCostType_Free;
                }
            }
        }
        public enum enumLotteryCostType
        {
            enumLotteryCostType_Item = 0,
            enumLotteryCostType_Gold = 1,
            enumLotteryCostType_Diamond = 2,
            enumLotteryCostType_Free = 3,
        }
        public enum enumLotterySection
        {
            enumLotterySection_First = 0,
            enumLotterySection_Second = 1,
            enumLotterySection_Last = 2
        }
        /// <summary>
        /// One line of the recent-winners feed, filled by RefreshAwardGetInfo.
        /// </summary>
        public class stAwardGetInfo
        {
            public string player_name;
            public string item_name;
            public int vip;
            public int sex;
            public stAwardGetInfo()
            {
                player_name = "";
                vip = 0;
                item_name = "";
                sex = 0;
            }
        }
        /// <summary>
        /// Created on first call and reused afterwards, so every caller shares the same lists,
        /// flags and state.
        /// </summary>
        public static CLottery GetInstance()
        {
            if (s_lottery == null)
            {
                s_lottery = new CLottery();
            }
            return s_lottery;
        }
        /// <summary>
        /// -1 marks the level, counts, dice index and award id as not yet received.
        /// </summary>
        protected CLottery()
        {
            m_awardID            = -1;
            m_curDiceIndex       = -1;
            m_LotteryLevel       = -1;
            m_CurLotteryCount    = -1;
            m_ResetLeftTime      = -1;
            
            m_isLevelUp          = false;
            m_isLevelChanged     = false;
                                  
            m_curState           = enumLotteryState.enumLotteryState_Initial;
            m_isAwardListOK      = false;
            m_isInfoOK           = false;
            m_isCostConfigOK     = false;
            
            
            m_awardList          = new Dictionary<int, stAwardInfo>();
            m_awardCost          = new Dictionary<int, stAwardCost>();
            m_awardGetInfo       = new List<stAwardGetInfo>();
            m_HasUsedPlot        = new List<int>();
        }
        /// <summary>
        /// Searches only the direct children of the UI camera's transform for an object named
        /// Wnd_Lottery. Returns null when the camera or that child is missing.
        /// </summary>
        public GameObject GetUI()
        {
            GameObject LotteryGameObject = null;
            var uiCamera = IHelp.GetUICamera();
            if (null != uiCamera)
            {
                var nguiRoot = uiCamera.transform;
                var LotteryTransform = nguiRoot.Find("Wnd_Lottery");
                if (null != LotteryTransform)
                {
                    LotteryGameObject = LotteryTransform.gameObject;
                }
            }
            return LotteryGameObject;
        }

        #region Setter and Getter
        public int GetAwardID()
        {
            return m_awardID;
        }
        public int GetCurDiceIndex()
        {
            return m_curDiceIndex;
        }
        public int GetLotteryLevel()
        {
            return m_LotteryLevel;
        }
        public int GetCurrentLotteryCount()
        {
            return m_CurLotteryCount;
        }
        public int GetResetLeftTime()
        {
            return m_ResetLeftTime;
        }
        public enumLotteryState GetLotteryState()
        {
            return m_curState;
        }
        /// <summary>
        /// True once any prize is stored; unlike IsAwardListOK, it stays false after a refresh that
        /// carried no prizes.
        /// </summary>
        public bool IsAwardDataReady() { return (m_awardList.Count > 0); }
        public bool IsLotteryLevevlUp
        {
            get { return m_isLevelUp; }
            set  { m_isLevelUp = value; }
        }
        public bool IsLotteryLevelChanged
        {
            get { return m_isLevelChanged; }
            set  { m_isLevelChanged = value; }
        }
        public bool IsAwardListOK
        {
            get { return m_isAwardListOK; }
            set { m_isAwardListOK = value; }
        }
        public bool IsCostConfigOK
        {
            get { return m_isCostConfigOK; }
            set { m_isCostConfigOK = value; }
        }
        public bool IsInfoOK
        {
            get { return m_isInfoOK; }
            set { m_isInfoOK = value; }
        }
        public bool IsLevelUpFxShow { get; set; }
        #endregion

        public void WheelContinue()
        {
            m_curState = enumLotteryState.enumLotteryState_Waiting;
        }
        public void WheelBegin() {
            m_curState = enumLotteryState.enumLotteryState_WheelAnimBegin;
        }
        public void WheelRunning() {
            m_curState = enumLotteryState.enumLotteryState_WheelAnimRunning;
        }
        public void WheelEnd() {
            m_curState = enumLotteryState.enumLotteryState_WheelAnimEnd;
        }
        public void WatingLotteryResult() {
            m_curState = enumLotteryState.enumLotteryState_WaitLotteryResult;
        }

        public int GetShowInfoCount() { return m_awardGetInfo.Count; }
        /// <summary>
        /// Returns null for an empty feed or for an index outside 0..Count-1 instead of throwing.
        /// </summary>
        public stAwardGetInfo GetShowInfo(int index)
        {
            if (m_awardGetInfo.Count == 0) return null;
            if (index < 0 || index >= m_awardGetInfo.Count)
                return null;
            return m_awardGetInfo[index];
        }

        /// <summary>
        /// Keys are the 0-based slot indices written by RefreshLotteryUI; a missing slot gives
        /// null.
        /// </summary>
        public stAwardInfo GetAwardInfo(int idx)
        { 
            stAwardInfo info = null;
            if (m_awardList.TryGetValue(idx, out info))
            {
                return info;
            }
            return null;
        }
        /// <summary>
        /// Looks up the cost of the next draw, m_CurLotteryCount + 1. After 2 draws it reads the
        /// entry for draw 3; before any info arrives, while the count is -1, it reads key 0.
        /// Returns null when the table has no such entry.
        /// </summary>
        public stAwardCost GetCurLotteryCost()
        { 
            stAwardCost Cost = null;
            if (m_awardCost.TryGetValue(m_CurLotteryCount + 1, out Cost))
            {
                return Cost;
            }
            return null;
        }

        /// <summary>
        /// Used-slot numbers from the server are 1-based while index is 0-based, hence the + 1:
        /// slot index 2 is invalid only if 3 is in the used list.
        /// </summary>
        public bool CheckValid(int index)
        {
            for (int i = 0; i < m_HasUsedPlot.Count; ++i)
            {
                if (m_HasUsedPlot[i] == (index + 1))
                {
                    return false;
                }
            }
            return true;
        }
        #region Handle Response



        /// <summary>
        /// Clears the award-list and info flags and returns the state to Initial. The cost-config
        /// flag and the stored prizes, costs and feed are left as they are.
        /// </summary>
        public void InitLotteryData()
        {
            IsInfoOK = false;
            IsAwardListOK = false;
            m_curState = enumLotteryState.enumLotteryState_Initial;    // Reset Lottery system to default OK state
        }
        /// <summary>
        /// Returns false while the wheel is in any animation state, so a new action should wait,
        /// and true in every other state.
        /// </summary>
        public bool CheckLotteryState()
        {
            if (enumLotteryState.enumLotteryState_WheelAnimBegin      == m_curState ||
                enumLotteryState.enumLotteryState_WheelAnimRunning    == m_curState ||
                enumLotteryState.enumLotteryState_WheelAnimEnd        == m_curState
            )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dictionary.Add throws if idx is already present. RefreshLotteryUI clears the list first,
        /// so only indices repeated within one message collide.
        /// </summary>
        public void SetAwardItem(int idx, int goodsId,  int count)
        {
            m_awardList.Add(idx, new stAwardInfo(idx, goodsId, count));
        }
       

        /// <summary>
        /// Sets WaitAwardList before sending, so that RefreshLotteryUI recognises the reply as
        /// ending the wait and moves the state to Waiting.
        /// </summary>
        public void RequestAwardListInfo()
        {
            m_curState = enumLotteryState.enumLotteryState_WaitAwardList;
            var info = new CDataArray();
            info.Push((int)CustomClient.CustomClient_OPEN_LOTTERY_UI);
            info.Flush();
        }

        /// <summary>
        /// Fields are read in a fixed order starting at position 1, since index is pre-incremented.
        /// The order is: dice index, level-changed flag, level, draw count, used-slot string, reset
        /// time, prize count, then three ints per prize. Prize and used-slot lists are cleared
        /// first, so each message fully replaces them.
        /// </summary>
        public void RefreshLotteryUI(CDataArray msg)
        {
            if (null == msg) return;

            // The previous level is kept so a level-up can be told apart from a level-down below.
            int lastLotteryLevel = m_LotteryLevel;
            m_awardList.Clear();
            m_HasUsedPlot.Clear();
            int index = 0;

            // Stored 0-based: a server value of 1 becomes 0, and a missing field (default 0)
            // becomes -1.
            m_curDiceIndex      = msg.GetInt(++index, 0) - 1;
            int isLevelChanged  = msg.GetInt(++index, 0);
            m_LotteryLevel      = msg.GetInt(++index, 0);
            m_CurLotteryCount   = msg.GetInt(++index, 0);
            string sStr         =  msg.GetWideStr(++index, "");

            if (!string.IsNullOrEmpty(sStr))
            {
                // Entries are separated by '|'. Empty pieces, such as the one after a trailing
                // separator, are skipped, and Convert.ToInt32 throws on any non-numeric piece.
                string[] strArray = sStr.Split('|');
                for (int i = 0; i < strArray.Length; ++ i)
                {
                    if (!string.IsNullOrEmpty(strArray[i]))
                    {
                        m_HasUsedPlot.Add(System.Convert.ToInt32(strArray[i]));
                    }
                }
            }

            m_ResetLeftTime     = msg.GetInt(++index, 0);

            int awardArrayListSize = msg.GetInt(++index, 0);
            for (int i = 0; i < awardArrayListSize; ++i)
            {
                int itemIndex   = msg.GetInt(++index, 0);
                int goodsId     = msg.GetInt(++index, 0);
                int nItemCount  = msg.GetInt(++index, 0);

                // Prize indices arrive 1-based and are stored 0-based; with a prize count of 2 the
                // loop reads six ints after the count.
                SetAwardItem(itemIndex - 1, goodsId,  nItemCount);
            }
            m_isAwardListOK = true;

            // The level flags change only when the server reports a change and the lottery page is
            // active; otherwise they keep their old values. Example: with a last level of 2, a new
            // level of 3 sets level-up, while a new level of 1 sets changed but not level-up.
            if (1 == isLevelChanged
                && CWndController.GetInstance().ActivePage == enumPersonPage.PersonPage_Lottery)
             {
                 IsLotteryLevelChanged = true;
                 if (m_LotteryLevel > lastLotteryLevel)
                 {
                     m_isLevelUp    = true;
                 }
                 else
                 {
                     m_isLevelUp    = false;
                 }
                 
                 Debug.Log("Last Lottery Level is: "     +  lastLotteryLevel);
                 Debug.Log("Current Lottery Level is: "  +  m_LotteryLevel);
             }

            // In any other state, such as during an animation, the state is left untouched.
            if (enumLotteryState.enumLotteryState_WaitAwardList == m_curState)   // wait for lottery data from server, then real lottery start.
            {
                WheelContinue();
            }
        }

        /// <summary>
        /// Replaces the whole cost table. The message holds a count, then five ints per entry: draw
        /// number, ticket id, ticket count, gold, diamond. A draw number repeated within one
        /// message makes Dictionary.Add throw.
        /// </summary>
        public void RefreshLotteryConfig(CDataArray msg)
        {
            if (null == msg) return;

            m_awardCost.Clear();

            int index = 0;

            int idxSize = msg.GetInt(++index, 0);
            for (int i = 0; i < idxSize; ++ i)
            {
                int cost_Cnt                 = msg.GetInt(++index, 0);
                int ticket_id                = msg.GetInt(++index, 0);
                int ticket_count             = msg.GetInt(++index, 0);
                int cost_gold                = msg.GetInt(++index, 0);
                int cost_diamond             = msg.GetInt(++index, 0);

                m_awardCost.Add(cost_Cnt, new stAwardCost(cost_Cnt, ticket_id, ticket_count, cost_gold, cost_diamond));
            }
            m_isCostConfigOK    = true;
        }

        public void RequestResetAwardState()
        {
            var info = new CDataArray();
            info.Push((int)CustomClient.CustomClient_RESET_AWARD_LIST);
            info.Flush();
        }

        /// <summary>
        /// Sends only the message code and leaves the state unchanged; the state moves when
        /// FreshLotteryResult is called.
        /// </summary>
        public void RequestLotteryResult()
        {
            var info = new CDataArray();
            info.Push((int)CustomClient.CustomClient_BEGEN_LOTTERY);
            info.Flush();
        }

        /// <summary>
        /// Always enters WaitLotteryResult first. If any argument is -1, the call stops there,
        /// leaving the stored dice index, award id and count unchanged and the state waiting.
        /// Otherwise it stores all three values and starts the wheel animation.
        /// </summary>
        public void FreshLotteryResult(int diceIdx, int nAwardId, int lotteryCount)
        {
            WatingLotteryResult();
            if(diceIdx == -1 || nAwardId == -1 || lotteryCount == -1) return;

            m_curDiceIndex          = diceIdx;
            m_awardID               = nAwardId;
            m_CurLotteryCount       = lotteryCount;

            WheelBegin();

        }

        public void RequestAwardGetInfo()
        {
            var info = new CDataArray();
            if (null == info) return;
            info.Push((int)CustomClient.CustomClient_REQUSET_LOTTERY_AWARD_GET_INFO);
            info.Flush();
        }
        /// <summary>
        /// Replaces the winners feed. The message holds a count, then per entry sex, vip, player
        /// name and item name in that order; IsInfoOK becomes true afterwards.
        /// </summary>
        public void RefreshAwardGetInfo(CDataArray msg)
        {
            if (null == msg) return;

            m_awardGetInfo.Clear();
            int index = 0;

            int awardInfoListSize = msg.GetInt(++index, 0);
            for (int i = 0; i < awardInfoListSize; ++i)
            {
                stAwardGetInfo info = new stAwardGetInfo();
                info.sex            = msg.GetInt(    ++index, 0);
                info.vip            = msg.GetInt(    ++index, 0);
                info.player_name    = msg.GetWideStr(++index, "");
                info.item_name      = msg.GetWideStr(++index, "");
                m_awardGetInfo.Add(info);
            }
            m_isInfoOK = true;
        }
        #endregion

        private static     CLottery                            s_lottery;
        private             Dictionary<int, stAwardCost>      m_awardCost;
        private             Dictionary<int, stAwardInfo>      m_awardList;
        private             List<stAwardGetInfo>                    m_awardGetInfo;
        private             List<int>                           m_HasUsedPlot;
        private             enumLotteryState                    m_curState;
        private             int                                 m_LotteryLevel;
        private             int                                 m_CurLotteryCount;
        private             int                                 m_ResetLeftTime;
        private             int                                 m_curDiceIndex;
        private             int                                 m_awardID;
        private             bool                                m_isLevelUp;
        private             bool                                m_isLevelChanged;
        private             bool                                m_isAwardListOK;
        private             bool                                m_isInfoOK;
        private             bool                                m_isCostConfigOK;
    };
}
