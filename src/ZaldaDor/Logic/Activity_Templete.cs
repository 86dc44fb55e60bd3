/*
 * Client-side models for reward activities parsed from a server CDataArray. Two parallel tiered
 * templates exist, one with float values and one with int values, plus subclasses that change the
 * cell prefab, the bind paths, the parse layout or what happens when a condition is met. Deserial
 * fills a list of CAwardInfo tiers; each tier holds the shared current value, its threshold and a
 * state computed by GetAwardState. Accessors then read tiers by position, and FreshAwardState
 * marks one tier Accepted. The two discount classes instead fill a single CAwardInfo held by their
 * CActivityAwardSingleLevel base, with an amount computed from a ticket count and a percentage.
 */
using System.Collections.Generic;

namespace ZaldaDor.Logic
{
    //带有小数的通用活动模版
    public class CActivityAwardTempleteWithMoney : IActivityDetail
    {

        /// <summary>
        /// Set from index 1 of the message in Deserial; stays -1 until then.
        /// </summary>
        protected int m_ActivityID;
        /// <summary>
        /// One entry per reward tier, in message order unless needSort triggers a sort. Every entry
        /// carries the same CurrentValue.
        /// </summary>
        protected List<CAwardInfo<float>> m_AwardInfo;

        /// <summary>
        /// Prefab and child paths the UI binds to. Subclass constructors run after this one, so
        /// they replace these defaults by clearing and refilling the lists.
        /// </summary>
        protected string m_CellResPath;
        protected List<string> m_BindPathGift;
        protected List<string> m_BindPathOther;

        public CActivityAwardTempleteWithMoney()
        {
            m_ActivityID = -1;
            m_AwardInfo = new List<CAwardInfo<float>>();
            m_CellResPath = "";
            m_BindPathGift = new List<string>();
            m_BindPathOther = new List<string>();

            // Defaults to no confirmation step; CActivityItemExchange turns it on.
            NeedAcceptConfirm = false;

            //默认的一个样式，子类可以根据需要修改样式（构造函数里修改，不要用属性来修改，确保整个系统统一）。
            m_CellResPath = "Prefab/ui/activity/ListItems/multiLevelCell";
            m_BindPathGift.Clear();
            m_BindPathGift.Add("root/gift1"); m_BindPathGift.Add("root/gift2"); m_BindPathGift.Add("root/gift3");

            m_BindPathOther.Clear();
            m_BindPathOther.Add("root/name"); m_BindPathOther.Add("root/count"); m_BindPathOther.Add("root/state");
            m_BindPathOther.Add("root/state/root/name"); m_BindPathOther.Add("root/state/root/button");
        }

        public bool NeedAcceptConfirm { get; set; }

        //活动当前值（如果有的话）
        public float CurrentValue
        {
            // All tiers share one value, so the first tier stands for the activity. -1 means no
            // tiers are loaded, for example before Deserial or after a tier count of 0.
            get
            {
                //活动当前值
                if (m_AwardInfo.Count == 0)
                {
                    return -1.0f;
                }
                return m_AwardInfo[0].CurrentValue;
            }
            // Writes every tier but leaves AwardState unchanged, so states do not follow on their
            // own; CActivityItemExchange.FreshLocalData recomputes them after setting this. On an
            // empty list it does nothing, and the getter still returns -1.
            set
            {
                for (int i = 0, iMax = m_AwardInfo.Count; i < iMax; ++i)
                {
                    m_AwardInfo[i].CurrentValue = value;
                }
            }
        }

        //  奖励级别数
        public int AwardGradeCount
        {
            get
            {
                return m_AwardInfo.Count;
            }
        }

        public string CellResPath
        {
            get
            {
                return m_CellResPath;
            }
            set
            {
                m_CellResPath = value;
            }
        }

        public List<string> BindPath_Gift
        {
            get
            {
                return m_BindPathGift;
            }
        }

        public List<string> BindPath_Other
        {
            get
            {
                return m_BindPathOther;
            }
        }

        //  获得级别
        public float GetConditionByIndex(int index)
        {
            // An index outside 0 to AwardGradeCount-1 gives -1 instead of throwing.
            CAwardInfo<float> _info = GetAwardInfoByIndex(index);
            if (_info == null)
            {
                return -1.0f;
            }
            return _info.Condition;
        }

        public enumAwardState GetAcceptStateByIndex(int index)
        {
            // A missing tier reports DisableAccept, so a bad index reads as not claimable.
            CAwardInfo<float> _info = GetAwardInfoByIndex(index);
            if (_info == null)
            {
                return enumAwardState.DisableAccept;
            }
            return _info.AwardState;
        }

        /// <summary>
        /// Bounds-checked lookup shared by the two getters above. FreshAwardState indexes the list
        /// directly instead.
        /// </summary>
        public CAwardInfo<float> GetAwardInfoByIndex(int index)
        {
            if (index < 0 || index >= m_AwardInfo.Count)
            {
                return null;
            }
            return m_AwardInfo[index];
        }

        /// <summary>
        /// Linear count of tiers in the given state. For example, states Accepted, AcceptNow,
        /// AcceptNow counted for AcceptNow give 2. An empty list gives 0.
        /// </summary>
        public int GetAwardStateCount(enumAwardState m_state)
        {
            int _count = 0;
            foreach (CAwardInfo<float> award in m_AwardInfo)
            {
                if (award.AwardState == m_state)
                {
                    ++_count;
                }
            }
            return _count;
        }

        //  反序列化
        //  格式【活动ID、数量、档次、条件、是否可以领取、档次奖励物品数量、{奖励类型、奖励物品ID、奖励物品数量}、。。。。、。。。】
        protected override bool Deserial(CDataArray msg)
        {
            // Layout traced with two tiers: 1 ID, 2 current value, 3 tier count, 4 and 5 condition
            // and claimed flag of tier 0, 6 and 7 of tier 1, 8 count of reward lists, then per
            // list an item count and that many type/ID/amount triples. Reading starts at index 1
            // because _pos is pre-incremented from 0.
            if (msg == null)
            {
                return false;
            }
            // Clearing first makes a repeated Deserial replace the tiers instead of appending to
            // them.
            m_AwardInfo.Clear();

            int _pos = 0;
            m_ActivityID = msg.GetInt(++_pos, -1);

            float _currentValue = msg.GetFloat(++_pos, 0);

            int _awardGradeCount = msg.GetInt(++_pos, 0);
            for (int i = 0; i < _awardGradeCount; i++)
            {
                CAwardInfo<float> _info = new CAwardInfo<float>();
                _info.CurrentValue = _currentValue;
                _info.Condition = msg.GetFloat(++_pos, 0);                              //  消费额度
                // Only a flag of exactly 1 means already claimed; any other value falls back to
                // comparing the current value with the condition.
                _info.AwardState = GetAwardState(_info.CurrentValue, _info.Condition, msg.GetInt(++_pos, 0) == 1);

                m_AwardInfo.Add(_info);
            }

            //reflect in the real instance
            int _realAwardCfgCount = msg.GetInt(++_pos, 0);
            // Reward lists pair with tiers by position. For i at or past the tier count no fields
            // are read, so only the first tier-count lists are consumed.
            for (int i = 0; i < _realAwardCfgCount; ++i)
            {
                CAwardInfo<float> _info = (i < _awardGradeCount) ? m_AwardInfo[i] : null;
                if (_info != null)
                {
                    int _awardItemCount = msg.GetInt(++_pos, 0);
                    for (int j = 0; j < _awardItemCount; ++j)
                    {
                        _info.SetAwardItem(msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0));
                    }
                }
            }

            // Sorting happens after the items are attached, so items move with their tier.
            // needSort and the comparer come from the base class.
            if (needSort)
            {
                m_AwardInfo.Sort(SortFunctor_Float);
            }

            return true;
        }

        /// <summary>
        /// Marks the tier at this list position Accepted without a bounds check; an out-of-range
        /// index throws ArgumentOutOfRangeException from the List indexer.
        /// </summary>
        public override void FreshAwardState(int index)
        {
            m_AwardInfo[index].AwardState = enumAwardState.Accepted;
        }

        /// <summary>
        /// A claimed tier is always Accepted. Otherwise the tier is claimable once the current
        /// value reaches the threshold: current 150.5 with condition 100 gives AcceptNow, while
        /// current 99.9 gives DisableAccept. The method is virtual so subclasses can change this
        /// rule.
        /// </summary>
        protected virtual enumAwardState GetAwardState(float currentValue, float conditionValue, bool isAcceptedAlready)
        {
            enumAwardState state = enumAwardState.DisableAccept;
            if (isAcceptedAlready)
            {
                state = enumAwardState.Accepted;
            }
            else
            {
                state = (currentValue >= conditionValue) ? enumAwardState.AcceptNow : enumAwardState.DisableAccept;
            }
            return state;
        }
    } 

    //通用模版,带1~n个奖励等级，需要服务器支持。
    //不是所有活动都能满足这个模版。
    public class CActivityAwardTemplete : IActivityDetail
    {
        /// <summary>
        /// Same fields and flow as the float template above, but with int values and
        /// SortFunctor_Int as the comparer.
        /// </summary>
        protected int m_ActivityID;
       protected List<CAwardInfo<int>> m_AwardInfo;

        protected string m_CellResPath;
        protected List<string> m_BindPathGift;
        protected List<string> m_BindPathOther;

        public CActivityAwardTemplete()
        {
           m_ActivityID = -1;
           m_AwardInfo = new List<CAwardInfo<int>>();
            m_CellResPath = "";
            m_BindPathGift = new List<string>();
            m_BindPathOther = new List<string>();

            NeedAcceptConfirm = false;

            //默认的一个样式，子类可以根据需要修改样式（构造函数里修改，不要用属性来修改，确保整个系统统一）。
            m_CellResPath = "Prefab/ui/activity/ListItems/multiLevelCell";
            m_BindPathGift.Clear();
            m_BindPathGift.Add("root/gift1"); m_BindPathGift.Add("root/gift2"); m_BindPathGift.Add("root/gift3");

            m_BindPathOther.Clear();
            m_BindPathOther.Add("root/name"); m_BindPathOther.Add("root/count"); m_BindPathOther.Add("root/state");
            m_BindPathOther.Add("root/state/root/name"); m_BindPathOther.Add("root/state/root/button");
        }

        public bool NeedAcceptConfirm { get; set; }

        //活动当前值（如果有的话）
        public int CurrentValue
        {
            get
            {
                //活动当前值
                if (m_AwardInfo.Count == 0)
                {
                    // Same empty-list marker as the float template, here as the int -1.
                    return -1;
                }
                return m_AwardInfo[0].CurrentValue;
            }
            set
            {
                for (int i = 0, iMax = m_AwardInfo.Count; i < iMax; ++i)
                {
                    m_AwardInfo[i].CurrentValue = value;
                }
            }
        }

        //  奖励级别数
        public int AwardGradeCount
        {
            get
            {
                return m_AwardInfo.Count;
            }
        }

        public string CellResPath
        {
            get
            {
                return m_CellResPath;
            }
            set
            {
                m_CellResPath = value;
            }
        }

        public List<string> BindPath_Gift
        {
            get
            {
                return m_BindPathGift;
            }
        }

        public List<string> BindPath_Other
        {
            get
            {
                return m_BindPathOther;
            }
        } 

        //  获得级别
        public int GetConditionByIndex(int index)
        {
            CAwardInfo<int> _info = GetAwardInfoByIndex(index);
            if (_info == null)
            {
                return -1;
            }
            return _info.Condition;
        }

        public enumAwardState GetAcceptStateByIndex(int index)
        {
            CAwardInfo<int> _info = GetAwardInfoByIndex(index);
            if (_info == null)
            {
                return enumAwardState.DisableAccept;
            }
            return _info.AwardState;
        }

        public CAwardInfo<int> GetAwardInfoByIndex(int index)
        {
            if (index < 0 || index >= m_AwardInfo.Count)
            {
                return null;
            }
            return m_AwardInfo[index];
        }

        public int GetAwardStateCount(enumAwardState m_state)
        {
            int _count = 0;
            foreach (CAwardInfo<int> award in m_AwardInfo)
            {
                if (award.AwardState == m_state)
                {
                    ++_count;
                }
            }
            return _count;
        }

        //  反序列化
        //  格式【活动ID、数量、档次、条件、是否可以领取、档次奖励物品数量、{奖励类型、奖励物品ID、奖励物品数量}、。。。。、。。。】
        protected override bool Deserial(CDataArray msg)
        {
            if (msg == null)
            {
                return false;
            }
            m_AwardInfo.Clear();

            int _pos = 0;
            m_ActivityID = msg.GetInt(++_pos, -1);

            // Read as an int here, where the float template reads a float at the same index.
            int _currentValue = msg.GetInt(++_pos, 0);

            int _awardGradeCount = msg.GetInt(++_pos, 0);
            for (int i = 0; i < _awardGradeCount; i++)
            {
                CAwardInfo<int> _info = new CAwardInfo<int>();
                _info.CurrentValue = _currentValue;
                _info.Condition = msg.GetInt(++_pos, 0);                              //  消费额度
                _info.AwardState = GetAwardState(_info.CurrentValue, _info.Condition, msg.GetInt(++_pos, 0) == 1);

                m_AwardInfo.Add(_info);
            }

            //reflect in the real instance
            int _realAwardCfgCount = msg.GetInt(++_pos, 0);
            for (int i = 0; i < _realAwardCfgCount; ++i)
            {
                // As in the float template, lists past the tier count read nothing.
                CAwardInfo<int> _info = (i < _awardGradeCount) ? m_AwardInfo[i] : null;
                if (_info != null)
                {
                    int _awardItemCount = msg.GetInt(++_pos, 0);
                    for (int j = 0; j < _awardItemCount; ++j)
                    {
                        _info.SetAwardItem(msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0));
                    }
                }
            }

            if (needSort)
            {
                m_AwardInfo.Sort(SortFunctor_Int);
            }

            return true;
        }

        /// <summary>
        /// Same unchecked write as the float version; CActivityLoginAward overrides it with
        /// identical behaviour.
        /// </summary>
        public override void FreshAwardState(int index)
        {
            m_AwardInfo[index].AwardState = enumAwardState.Accepted;
        }

        /// <summary>
        /// The comparison is inclusive: current 100 with condition 100 is already AcceptNow.
        /// </summary>
        protected virtual enumAwardState GetAwardState(int currentValue, int conditionValue, bool isAcceptedAlready )
        {
            enumAwardState state = enumAwardState.DisableAccept;
            if (isAcceptedAlready)
            {
                state = enumAwardState.Accepted;
            }
            else
            {
                state = (currentValue >= conditionValue) ? enumAwardState.AcceptNow : enumAwardState.DisableAccept;
            }
            return state;
        }
    }


    //兑换类的活动模版
#region item exchange activity
    public class CActivityItemExchange : CActivityAwardTemplete
    {
        //重定义数据结构
        private int m_FragmentID;

        /// <summary>
        /// Runs after the base constructor, so it overrides the default prefab and bind paths. It
        /// keeps a single gift slot instead of three and requires confirmation before a claim.
        /// </summary>
        public CActivityItemExchange()
        {
            m_CellResPath = "Prefab/ui/activity/ListItems/exchangeCell";
            m_BindPathGift.Clear();
            m_BindPathGift.Add("root/gift1"); 

            m_BindPathOther.Clear();
            m_BindPathOther.Add("");
            m_BindPathOther.Add("root/count"); m_BindPathOther.Add("root/state");
            m_BindPathOther.Add("root/state/root/desc"); m_BindPathOther.Add("root/state/root/button");

            // Stays -1 until Deserial reads the real ID from the first tier.
            FragmentID = -1;

            NeedAcceptConfirm = true;
        }

        public int FragmentID
        {
            get
            {
                return m_FragmentID;
            }
            set
            {
                m_FragmentID = value;
            }
        }

        /// <summary>
        /// Re-reads the held amount of FragmentID from CPropManager and copies it to every tier. It
        /// then recomputes each state, keeping tiers that were already Accepted. For example,
        /// amount 5 with conditions 3 and 8 gives AcceptNow and DisableAccept.
        /// </summary>
        public override void FreshLocalData()
        {
            CurrentValue = CPropManager.GetInstance().GetPropAmount(FragmentID);
            for (int i = 0, iMax = m_AwardInfo.Count; i < iMax; ++i)
            {
                CAwardInfo<int> _info = m_AwardInfo[i];
                _info.AwardState = GetAwardState(_info.CurrentValue, _info.Condition, _info.AwardState == enumAwardState.Accepted);
            }
        }

        //  反序列化
        //  格式【活动ID、数量、兑换碎片ID、档次数量、档次、条件、是否可以领取、档次奖励物品数量、{奖励类型、奖励物品ID、奖励物品数量}、。。。。、。。。】
        protected override bool Deserial(CDataArray msg)
        {
            // The layout differs from the base: there is no current value and no separate
            // reward-list section. With two tiers: 1 ID, 2 tier count, 3 fragment ID, 4 condition,
            // 5 to 7 the single item triple, 8 a fragment slot that is skipped, 9 condition, 10 to
            // 12 item.
            if (msg == null)
            {
                return false;
            }
            m_AwardInfo.Clear();

            int _pos = 0;
            m_ActivityID = msg.GetInt(++_pos, -1);

            // The -1 default makes the loop run zero times when the count is absent.
            int _awardGradeCount = msg.GetInt(++_pos, -1);
            for (int i = 0; i < _awardGradeCount; i++)
            {
                // Every tier carries a fragment slot, but only the first one is stored; later
                // slots are stepped over to keep positions aligned.
                if (i == 0)
                {
                    FragmentID = msg.GetInt(++_pos, -1);
                }
                else
                {
                    ++_pos;
                }

                CAwardInfo<int> _info = new CAwardInfo<int>();
                // The current value comes from the local prop count, not from the message. Claimed
                // is passed as false, so freshly parsed tiers are only AcceptNow or DisableAccept.
                _info.CurrentValue = CPropManager.GetInstance().GetPropAmount(FragmentID);
                _info.Condition = msg.GetInt(++_pos, -1);                              //  消费额度
                _info.AwardState = GetAwardState(_info.CurrentValue, _info.Condition, false);

                _info.SetAwardItem(msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0));
                m_AwardInfo.Add(_info);
            }


            if (needSort)
            {
                m_AwardInfo.Sort(SortFunctor_Int);
            }

            return true;
        }
    }
#endregion



    //在线奖励活动模版
#region 在线奖励活动模版
    public class CActivityOnlineAward : CActivityAwardTemplete
    {
        /// <summary>
        /// Adds nothing to the base template.
        /// </summary>
        public CActivityOnlineAward()
        {
        }
    }
#endregion

    //固定奖励模版
#region 固定奖励活动模版
    public class CActivityLoginAward : CActivityAwardTemplete
    {
        public CActivityLoginAward()
        {
            // Only the prefab changes; the bind paths stay at the template defaults.
            m_CellResPath = "Prefab/ui/activity/ListItems/awardItem";
        }


        //  反序列化
        //  格式【活动ID、数量、档次、条件、是否可以领取、档次奖励物品数量、{奖励类型、奖励物品ID、奖励物品数量}、。。。。、。。。】
        protected override bool Deserial(CDataArray msg)
        {
            // The message carries no conditions: each tier's condition is its position, and each
            // tier reads a single flag. Layout: 1 ID, 2 current value, 3 tier count, one flag per
            // tier, then a reward-list count and that many item lists.
            if (msg == null)
            {
                return false;
            }
            m_AwardInfo.Clear();

            int _pos = 0;
            m_ActivityID = msg.GetInt(++_pos, -1);

            int _currentValue = msg.GetInt(++_pos, 0);

            int _awardGradeCount = msg.GetInt(++_pos, 0);
            for (int i = 0; i < _awardGradeCount; i++)
            {
                CAwardInfo<int> _info = new CAwardInfo<int>();
                _info.CurrentValue = _currentValue;
                _info.Condition = i;
                // The flag is inverted compared with the base template: here a value of 0 counts
                // as already claimed.
                _info.AwardState = GetAwardState(_info.CurrentValue, _info.Condition, msg.GetInt(++_pos, 0) == 0);

                m_AwardInfo.Add(_info);
            }

            //reflect in the real instance
            int _realAwardCfgCount = msg.GetInt(++_pos, 0);
            for (int i = 0; i < _realAwardCfgCount; ++i)
            {
                CAwardInfo<int> _info;
                // Unlike the base, reward lists past the tier count still create a tier with
                // condition i. Passing -1 as the current value makes GetAwardState return
                // DisableAccept for any i of 0 or more, so these extra tiers appear but stay
                // unclaimable.
                if (i < _awardGradeCount)
                {
                    _info = m_AwardInfo[i];
                }
                else
                {
                    _info = new CAwardInfo<int>();
                    _info.Condition = i;
                    _info.AwardState = GetAwardState(-1, _info.Condition, true);

                    m_AwardInfo.Add(_info);
                }

                if (_info != null)
                {
                    int _awardItemCount = msg.GetInt(++_pos, 0);
                    for (int j = 0; j < _awardItemCount; ++j)
                    {
                        _info.SetAwardItem(msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0), msg.GetInt(++_pos, 0));
                    }
                }
            }

            if (needSort)
            {
                m_AwardInfo.Sort(SortFunctor_Int);
            }

            return true;
        }

        public override void FreshAwardState(int index)
        {
            m_AwardInfo[index].AwardState = enumAwardState.Accepted;
        }

        /// <summary>
        /// Reaching the condition is checked first, and the claimed flag only chooses between
        /// Accepted and AcceptNow. Below the condition the result is DisableAccept even when the
        /// flag says claimed. For example, with current 2, tiers 0 to 2 are reached and tier 3 is
        /// DisableAccept.
        /// </summary>
        protected override enumAwardState GetAwardState(int currentValue, int conditionValue, bool isAcceptedAlready)
        {
            enumAwardState state = enumAwardState.DisableAccept;
            if (currentValue >= conditionValue)
            {
                state = isAcceptedAlready ? enumAwardState.Accepted : enumAwardState.AcceptNow;
            }
            return state;
        }
    }
#endregion

    public class CActivityAccumulateUseSpeaker : CActivityAwardTemplete
    {
        /// <summary>
        /// The chat channel is set to public before CTaskNavigator.Go(3) runs, so it is already in
        /// place when navigation starts.
        /// </summary>
        public override void AchieveConditionFunction()
        {
            CChatManager.GetInstance().ActiveChannel = enumChatChannel.enumChatChannel_Public;            
            CTaskNavigator.Go(3);
        }
    }

    public class CActivityAccumulateGoldWish : CActivityAwardTemplete 
    {
        public override void AchieveConditionFunction()
        {
            // Same navigation target, 13, as CActivityAccumulateDiamondWish.
            CTaskNavigator.Go(13);
        }
    }

    public class CActivityAccumulateDiamondWish : CActivityAwardTemplete
    {
        public override void AchieveConditionFunction()
        {
            CTaskNavigator.Go(13);
        }
    }

    public class CActivityAdvertiseModel : IActivityDetail
    {
        public CActivityAdvertiseModel()
        {
        }

        /// <summary>
        /// Reads nothing and always reports success.
        /// </summary>
        protected override bool Deserial(CDataArray msg)
        {
            return true;
        }
    }

    //   格式【活动ID、充值数额、点券、领取状态、折扣 】
    public class CActivitySingleRechargeDiscount : CActivityAwardSingleLevel
    {
        //反序列化
        protected override bool Deserial(CDataArray msg)
        {
            // _pos starts at 1, so the first read is index 2. After that come the recharge amount
            // as a float, the ticket count, the state and the discount percentage. The state int
            // is cast straight to enumAwardState.
            int _pos = 1;
            RechargeNum = msg.GetFloat(++_pos, 0);
            int _ticket = msg.GetInt(++_pos, 0);
            int state = msg.GetInt(++_pos, 0);
            Discount = msg.GetInt(++_pos, 0);

            m_awardInfo = new CAwardInfo<int>();
            m_awardInfo.AwardState = (enumAwardState)state;

            // Integer percentage that truncates toward zero: 250 tickets at 30 give 7500 / 100 =
            // 75, and 3 tickets at 30 give 0.
            int _disCount = (_ticket * Discount) / 100;

            // A negative product from non-zero inputs, such as 100 tickets at -20 giving -20, is
            // replaced by an amount of 1. Every other result, including 0, is used as computed.
            if (_disCount < 0&& Discount != 0 && _ticket != 0)
            {
                m_awardInfo.SetAwardItem(5, 1, 0);
            }
            else
            {
                m_awardInfo.SetAwardItem(5, _disCount, 0);
            }

            return true;
        }
    }

    // 	格式【活动ID、总共充值档次数 、每次总共充值数额、每次总共充值折扣、领取状态 】
    public class CActivityAccumulateRechargeDiscount : CActivityAwardSingleLevel
    {
        //反序列化
        protected override bool Deserial(CDataArray msg)
        {
            int _pos = 1;
            RechargeNum = msg.GetFloat(++_pos, 0);
            int	_ticket = msg.GetInt(++_pos, 0);
            // Discount is read before state here, the reverse of CActivitySingleRechargeDiscount,
            // so the two layouts differ at indexes 4 and 5.
            Discount = msg.GetInt(++_pos, 0);
            int state = msg.GetInt(++_pos, 0);

            m_awardInfo = new CAwardInfo<int>();
            m_awardInfo.AwardState = (enumAwardState)state;

            int _disCount = (_ticket * Discount) / 100;
            if (_disCount < 0 && Discount != 0 && _ticket != 0)
            {
                m_awardInfo.SetAwardItem(5, 1, 0);
            }
            else
            {
                m_awardInfo.SetAwardItem(5, _disCount, 0);
            }
            return true;
        }
    }

}
