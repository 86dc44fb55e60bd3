/*
 * Holds client-side state for a jackpot draw with an exchange shop on one shared instance:
 * per-type jackpot data, two shop lists keyed 0 and 1, and the result of the latest draw, all
 * parsed from server messages. The costType property chooses which jackpot data GetCurLotteryData,
 * GetItemData and ReceiveRewardResult work on, and it is sent with draw and reward requests. Each
 * request pushes a message code and its arguments into a CDataArray and flushes it. A state field
 * follows the same wheel cycle as CLottery, and CheckLotteryState refuses new actions during
 * animation.
 */
using ZaldaDor;
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public class CLotteryNew
    {

        /// <summary>
        /// One slot on the jackpot board, stored under its _barid in CJackpotData._itemList; every
        /// field is read as an int from the message.
        /// </summary>
        public class CItemData
        {
            public int _barid;
            public int _configID;
            public int _count;
            public int _valid;
            public int _israre;
            public int _ishave;
            public CItemData()
            {
                _barid      = 0;
                _configID   = 0;
                _count      = 0;
                _valid      = 0;
                _israre     = 0;
                _ishave     = 0;
            }
        }
        public class goodsData
        {
            public int _configID;
            public int _count;
            public int _valid;
            public goodsData()
            {
            }
        }
        /// <summary>
        /// One cumulative-reward tier, reached at _cumulativeCout draws, with its own list of
        /// goods.
        /// </summary>
        public class CReward
        {
            public int _cumulativeCout;
            public int _rewardCount;
            public int _isDraw;       //0:没领取， 1领取
            public List<goodsData> _rewardData;
            public CReward()
            {
                _cumulativeCout = 0;
                _rewardCount    = 0;
                _isDraw         = 0;
                _rewardData     = new List<goodsData>();
            }
        }
        public class CumulativeReward
        {
            public int _itemCout;
            public List<CReward> _rewardList;
            public CumulativeReward()
            {
                _itemCout = 0;
                _rewardList = new List<CReward>();
            }
        }
        /// <summary>
        /// All data for one jackpot type; _isUpdata is set when a refresh or exchange result
        /// touches it.
        /// </summary>
        public class CJackpotData
        {
            public int _luckValue;
            public int _lotteryCount;
            public int _lastTime;
            public int _onePrice;
            public int _fivePrice;
            public int _itemCount;
            public int _lfiveDiscount;
            public int _bfiveDiscount;
            public int _actrestTime;
            public Dictionary<int, CItemData> _itemList;
            public CumulativeReward _rewardData;
            public bool _isUpdata;
            public CJackpotData()
            {
                _luckValue = 0;
                _lotteryCount = 0;
                _lastTime = 0;
                _itemCount = 0;
                _onePrice = 0;
                _fivePrice = 0;
                _lfiveDiscount = 0;
                _bfiveDiscount = 0;
                _actrestTime   = 0;

                _itemList = new Dictionary<int, CItemData>();
                _rewardData = new CumulativeReward();
                _isUpdata = false;
            }
        }
        /// <summary>
        /// Result of the latest draw. The same object is refilled on every result, so a reference
        /// obtained from GetLotteryResult sees the newest values.
        /// </summary>
        public class CLotteryResultData
        {
            public int _lotterType;
            public int _luckValue;
            public int _lotteryNum;
            public int _baridNum;
            public List<int> _baridList;
            public int _ownNum;
            public List<int> _ownBardidList;
            public CLotteryResultData()
            {
                _lotterType     = 0;
                _luckValue      = 0;
                _lotteryNum     = 0;
                _baridNum       = 0;
                _baridList      = new List<int>();
                _ownNum         = 0;
                _ownBardidList  = new List<int>();
            }

        }
        public class ClotteryShopItem
        {
            public int _configid;
            public int _nType;
            public int _nPrice;
            public int _valid;
            public int _nLabel;
            public ClotteryShopItem()
            {
                _configid   = 0;
                _nType      = 0;
                _nPrice     = 0;
                _valid      = 0;
                _nLabel     = 0;
            }
        }
        /// <summary>
        /// One exchange shop; _bChange is set each time FreshLotteryShopData refills its list.
        /// </summary>
        public class CLotteryShopData
        {
            public int _diamond;
            public int _count;
            public bool _bChange;
            public List<ClotteryShopItem> _dataList;
            public CLotteryShopData()
            {
                _diamond = 0;
                _count = 0;
                _bChange = false;
                _dataList = new List<ClotteryShopItem>();
            }
        }

        /// <summary>
        /// There is no WaitAwardList step here, so Waiting is 2, WheelAnimBegin 3, WheelAnimRunning
        /// 4, WheelAnimEnd 5 and Max 6.
        /// </summary>
        public enum enumLotteryState
        {
            enumLotteryState_Initial                = 0,
            enumLotteryState_WaitLotteryResult      = 1,    // Wait lottery result
            enumLotteryState_Waiting,
            enumLotteryState_WheelAnimBegin,
            enumLotteryState_WheelAnimRunning,
            enumLotteryState_WheelAnimEnd,
            enumLotteryState_Max,
        }
        /// <summary>
        /// The numeric value serves both as the key into the jackpot dictionary and as the value
        /// pushed with draw and reward requests.
        /// </summary>
        public enum enumLotteryCostType
        {
            enumLotteryCostType_BindDiammond        = 0,
            enumLotteryCostType_Diamond             = 1,
        }
        public enum enumLotterySection
        {
            enumLotterySection_First = 0,
            enumLotterySection_Second = 1,
            enumLotterySection_Last = 2
        }

        /// <summary>
        /// Created on first call and reused, so all callers share one set of jackpot, shop and
        /// result data.
        /// </summary>
        public static CLotteryNew GetInstance()
        {
            if (s_lottery == null)
            {
                s_lottery = new CLotteryNew();
            }
            return s_lottery;
        }

        public void WheelContinue() { m_curState = enumLotteryState.enumLotteryState_Waiting; }
        public void WheelBegin()    { m_curState = enumLotteryState.enumLotteryState_WheelAnimBegin; }
        public void WheelRunning()  { m_curState = enumLotteryState.enumLotteryState_WheelAnimRunning; }
        public void WheelEnd()      { m_curState = enumLotteryState.enumLotteryState_WheelAnimEnd; }
        public void WatingLotteryResult() { m_curState = enumLotteryState.enumLotteryState_WaitLotteryResult; }

        /// <summary>
        /// The first field picks the jackpot type, whose data is created on first use and otherwise
        /// overwritten in place. After six header ints come six ints per board item, then a tier
        /// count. Each tier takes three ints plus three per goods entry, and the message ends with
        /// two discounts and a rest time. Example: a tier with two goods consumes 3 + 6 = 9 ints.
        /// </summary>
        public void RefreshLotteryData(CDataArray msg)
        {
            int index = 0;
            int lotteryType                         = msg.GetInt(++index, 0);
            CJackpotData data                              = AllocLotteryData(lotteryType);
            data._luckValue                = msg.GetInt(++index, 0); 
            data._lotteryCount             = msg.GetInt(++index, 0);
            data._lastTime                 = msg.GetInt(++index, 0);
            data._onePrice                 = msg.GetInt(++index, 0);
            data._fivePrice                = msg.GetInt(++index, 0);
            data._itemCount                = msg.GetInt(++index, 0);
            data._itemList.Clear();
            for(int i = 0; i < data._itemCount; i++)
            {
                CItemData item = new CItemData();
                item._barid     = msg.GetInt(++index, 0);
                item._configID  = msg.GetInt(++index, 0);
                item._count     = msg.GetInt(++index, 0);
                item._valid     = msg.GetInt(++index, 0);
                item._israre    = msg.GetInt(++index, 0);
                item._ishave    = msg.GetInt(++index, 0);

                // Dictionary.Add throws if a bar id repeats within one message. The list was
                // cleared above, so entries from earlier messages cannot collide.
                data._itemList.Add(item._barid, item);
            }
            data._rewardData._itemCout = msg.GetInt(++index, 0);
            data._rewardData._rewardList.Clear();
            for (int i = 0; i < data._rewardData._itemCout; i++)
            {
                // Each new tier starts with an empty goods list, so goods are never mixed across
                // tiers.
                CReward item            = new CReward();
                item._cumulativeCout    = msg.GetInt(++index, 0);
                item._rewardCount       = msg.GetInt(++index, 0);
                item._isDraw            = msg.GetInt(++index, 0);

                for (int j = 0; j < item._rewardCount; j++)
                {
                    goodsData good = new goodsData();
                    good._configID  = msg.GetInt(++index, 0);
                    good._count     = msg.GetInt(++index, 0);
                    good._valid     = msg.GetInt(++index, 0);
                    item._rewardData.Add(good);
                }
                 
                data._rewardData._rewardList.Add(item);
            }

            data._lfiveDiscount                = msg.GetInt(++index, 0);
            data._bfiveDiscount                = msg.GetInt(++index, 0);
            data._actrestTime                  = msg.GetInt(++index, 0);

			// Marks the data as changed and moves the state to Waiting, whatever the previous
			// state was.
			data._isUpdata = true;
            WheelContinue();
        }

        /// <summary>
        /// Field order is: type, luck, draw count, bar id count followed by that many bar ids, then
        /// owned count followed by that many ids. Both lists are cleared before refilling, and the
        /// state ends at WheelAnimBegin.
        /// </summary>
        public void FreshLotteryResult(CDataArray msg)
        {
            WatingLotteryResult();      //等待后台返回抽奖结果。

            int index = 0;
            m_lotteryResult._lotterType         = msg.GetInt(++index, 0);
            m_lotteryResult._luckValue          = msg.GetInt(++index, 0);
            m_lotteryResult._lotteryNum         = msg.GetInt(++index, 0);
            m_lotteryResult._baridNum           = msg.GetInt(++index, 0);
            m_lotteryResult._baridList.Clear();
            for (int i = 0; i < m_lotteryResult._baridNum; i++)
            {
                m_lotteryResult._baridList.Add(msg.GetInt(++index, 0));
            }

            m_lotteryResult._ownNum             = msg.GetInt(++index, 0);
            m_lotteryResult._ownBardidList.Clear();
            for (int i = 0; i < m_lotteryResult._ownNum; i++)
            {
                m_lotteryResult._ownBardidList.Add(msg.GetInt(++index, 0));
            }

            WheelBegin();
        }

        /// <summary>
        /// Applies a claim reply to the tiers of the jackpot selected by the current costType.
        /// Every tier whose draw threshold equals the reply's count gets the new claim flag; if
        /// none match, nothing changes.
        /// </summary>
        public void ReceiveRewardResult(CDataArray msg)
        {
            int index = 0;

            int cumulativeCout = msg.GetInt(++index, 0);
            int isDraw         = msg.GetInt(++index, 0);

            int lotterySize    = GetCurLotteryData()._rewardData._rewardList.Count;
            for(int i = 0; i < lotterySize; i++)
            {
                if (GetCurLotteryData()._rewardData._rewardList[i]._cumulativeCout == cumulativeCout)
                {
                    GetCurLotteryData()._rewardData._rewardList[i]._isDraw = isDraw;
                }
            }

        }

        /// <summary>
        /// Reads both shops together: diamonds for shop 0 then shop 1, counts for shop 0 then shop
        /// 1, then five ints per item for all of shop 0 before shop 1. Example: counts of 2 and 1
        /// consume 4 + 10 + 5 = 19 ints. Shops are created on first use by GetShopData.
        /// </summary>
        public void FreshLotteryShopData(CDataArray msg)
        {
            int index = 0;
            CLotteryShopData data0 =  GetShopData(0);
            CLotteryShopData data1 =  GetShopData(1);
            data0._diamond = msg.GetInt(++index, 0);
            data1._diamond = msg.GetInt(++index, 0);
            data0._count = msg.GetInt(++index, 0);
            data1._count = msg.GetInt(++index, 0);
            data0._dataList.Clear();
            for (int i = 0; i < data0._count; i++)
            {
                ClotteryShopItem data = new ClotteryShopItem();
                data._configid = msg.GetInt(++index, 0);
                data._nType    = msg.GetInt(++index, 0);
                data._nPrice   = msg.GetInt(++index, 0);
                data._valid    = msg.GetInt(++index, 0);
                data._nLabel   = msg.GetInt(++index, 0);

                data0._dataList.Add(data);
            }
            data0._bChange = true;

            data1._dataList.Clear();
            for (int i = 0; i < data1._count; i++)
            {
                ClotteryShopItem data = new ClotteryShopItem();
                data._configid = msg.GetInt(++index, 0);
                data._nType    = msg.GetInt(++index, 0);
                data._nPrice   = msg.GetInt(++index, 0);
                data._valid    = msg.GetInt(++index, 0);
                data._nLabel   = msg.GetInt(++index, 0);

                data1._dataList.Add(data);
            }
            data1._bChange = true;
        }

        /// <summary>
        /// Only the two diamond totals are read; the shop item lists stay as they were, and the
        /// current jackpot is flagged as updated.
        /// </summary>
        public void ExchangeResult(CDataArray msg)
        {
            int index = 0;
            CLotteryShopData data0 = GetShopData(0);
            CLotteryShopData data1 = GetShopData(1);
            data0._diamond = msg.GetInt(++index, 0);
            data1._diamond = msg.GetInt(++index, 0);

            GetCurLotteryData()._isUpdata = true;
        }

        public void RequestJackpotData(int type)
        {
            var info = new CDataArray();
            info.Push((int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_CONFIG);
            info.Push(type);
            info.Flush();
        }

        /// <summary>
        /// Sends the current costType as an int, followed by the number of draws, so costType must
        /// be set before calling.
        /// </summary>
        public void RequestStartClottery(int num)
        {
            var info = new CDataArray();
            info.Push((int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO);
            info.Push((int)m_costType);
            info.Push(num);
            info.Flush();
        }

        /// <summary>
        /// Same layout as a draw request, with the current costType followed by num, under a
        /// different message code.
        /// </summary>
        public void ReceiveReward(int num)
        {
            var info = new CDataArray();
            info.Push((int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_EXTRAITEM_GET);
            info.Push((int)m_costType);
            info.Push(num);
            info.Flush();
        }

        public void RequestLotteryShopData()
        {
            var info = new CDataArray();
            info.Push((int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_STORE_OPEN);
            info.Flush();
        }

        /// <summary>
        /// The final 1 is pushed as a fixed fourth value after type and configid.
        /// </summary>
        public void RequestExchange(int type, int configid)
        {
            var info = new CDataArray();
            info.Push((int)CustomClient.CLIENT_CUSTOMMSG_DUOBAO_STORE_BUY);
            info.Push(type);
            info.Push(configid);
            info.Push(1);
            info.Flush();
        }

        /// <summary>
        /// Changing this switches which jackpot data GetCurLotteryData returns, because the enum
        /// value is used as the dictionary key.
        /// </summary>
        public enumLotteryCostType costType
        {
            get { return m_costType; }
            set { m_costType = value; }
        }

        #region Setter and Getter

        public CJackpotData GetCurLotteryData()
        {
            return AllocLotteryData((int)costType);
        }

        /// <summary>
        /// Unlike AllocLotteryData, returns null for a type not yet seen and adds nothing to the
        /// dictionary.
        /// </summary>
        public CJackpotData getLotteryData(int type)
        {
            CJackpotData data = null;
            if (m_JackpotData.TryGetValue(type, out data))
            {
                return data;
            }
            return data;
        }

        /// <summary>
        /// Get-or-create: the first request for a type stores a fresh, zeroed CJackpotData, so
        /// callers never receive null.
        /// </summary>
        public CJackpotData AllocLotteryData(int type)
        {
            CJackpotData data;
            if (m_JackpotData.TryGetValue(type, out data))
            {
                return data;
            }

            data = new CJackpotData();
            m_JackpotData[type] = data;
            return data;
        }

        /// <summary>
        /// Get-or-create, as with the jackpot data; types 0 and 1 are the ones the shop messages
        /// fill.
        /// </summary>
        public CLotteryShopData GetShopData(int type)
        {
            CLotteryShopData dataList;
            if (m_ShopData.TryGetValue(type, out dataList))
            {
                return dataList;
            }

            dataList = new CLotteryShopData();
            m_ShopData[type] = dataList;
            return dataList;
        }


        /// <summary>
        /// Looks up the board item by bar id in the jackpot selected by costType; returns null when
        /// no item has that id.
        /// </summary>
        public CItemData GetItemData( int type, int index )
        {
            CJackpotData data = AllocLotteryData((int)costType);
            if (data == null)
            {
                return null;
            }

            CItemData itemData = null;
            data._itemList.TryGetValue(index, out itemData);

            return itemData;
        }

        public CLotteryResultData GetLotteryResult()
        {
            return m_lotteryResult;
        }

        public enumLotteryState curState
        {
            get { return m_curState; }
            set { m_curState = value; }
        }
        #endregion

        /// <summary>
        /// Resets only the state; jackpot, shop and result data are kept.
        /// </summary>
        public void InitLotteryData()
        {
            m_curState = enumLotteryState.enumLotteryState_Initial;    // Reset Lottery system to default OK state
        }

        public bool CheckLotteryState()
        {
            if (enumLotteryState.enumLotteryState_WheelAnimBegin == m_curState ||
                enumLotteryState.enumLotteryState_WheelAnimRunning == m_curState ||
                enumLotteryState.enumLotteryState_WheelAnimEnd == m_curState
            )
            {
                return false;
            }
            return true;
        }

        private static CLotteryNew s_lottery;

        private Dictionary<int, CJackpotData> m_JackpotData;
        private Dictionary<int, CumulativeReward> m_CumulativeReward;
        private Dictionary<int, CLotteryShopData> m_ShopData;
        private CLotteryResultData m_lotteryResult;
        private enumLotteryCostType m_costType;
        private enumLotteryState m_curState;


        /// <summary>
        /// The cost type starts at BindDiammond, so GetCurLotteryData uses key 0 until costType is
        /// changed.
        /// </summary>
        private CLotteryNew()
        {
            m_JackpotData       = new Dictionary<int, CJackpotData>();
            m_CumulativeReward  = new Dictionary<int, CumulativeReward>();
            m_ShopData          = new Dictionary<int, CLotteryShopData>();
            m_lotteryResult     = new CLotteryResultData();
            m_costType          = enumLotteryCostType.enumLotteryCostType_BindDiammond;
            m_curState          = enumLotteryState.enumLotteryState_Initial;
        }
    };
}
