/*
 * Base class for every activity detail: it owns the id, display strings, time lists and the ready
 * and new-update flags, while subclasses only parse the server payload in Deserial. Create picks a
 * subclass first from the activity id and, for ids it does not list, from the template type in
 * CActivityConfig, then stamps the id and time lists on it. OnFreshData runs Deserial and copies
 * its result into both flags, and the Fresh and sort hooks give subclasses claim handling and a
 * shared tier ordering.
 */
using System.Collections.Generic;
using System.Text;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public abstract class IActivityDetail
    {
        #region Data Members

        /// <summary>
        /// Holds -1 until Create assigns the id.
        /// </summary>
        private int m_activityID;
        private bool m_isNewUpdate;
        private bool m_isDataReady;

        private List<int> m_startTime;
        private List<int> m_endTime;

        string m_activityName = "";
        string m_activityDesc = "";

        /// <summary>
        /// Backs needSort; the cumulative recharge activity turns it on so its Deserial sorts the
        /// tiers.
        /// </summary>
        bool m_needSort;

        protected abstract bool Deserial(CDataArray msg);

        #endregion

        #region Constructions

        public IActivityDetail()
        {
            m_activityID = -1;

            m_isNewUpdate = false;
            m_isDataReady = false;

            m_startTime = new List<int>();
            m_endTime = new List<int>();

            //是否需要排序
            m_needSort = false;

            // Assigned through the setters, so the stored strings are empty and the getters use
            // the config fallback.
            ActivityType = 0;
            ActivityName = "";
            ActivityDescription = "";
        }

        #endregion


        //活动类型
        int m_nActivityType;
        /// <summary>
        /// Not set by Create; it stays 0 unless a caller assigns it.
        /// </summary>
        public int ActivityType
        {
            get { return m_nActivityType; }
            set { m_nActivityType = value; }
        }
        #region Public External Methods

        /// <summary>
        /// The index argument is not used; this overload creates the detail with null start and end
        /// lists.
        /// </summary>
        public static IActivityDetail Create( int activity_id, int index)
        {
            return Create(activity_id, null, null);
        }

        public static IActivityDetail Create( int activity_id, List<int> timeStart, List<int> timeEnd )
        {
            IActivityDetail detail = null;
            // Ids with a dedicated class are matched first; the cast does not check that the id is
            // a defined enum value, so an unknown id falls through to the template lookup.
            switch ( (enumActivity)activity_id )
            {
                case enumActivity.Activity_WaitForMore:
                    detail = new CWaitForMore(); 
                    break;

                case enumActivity.Activity_GiftExchange:
                    detail = new CActivityGiftExchange();
                    break;

                case enumActivity.Activity_FstRechargeAward:
                    detail = new CActivityFstRechargeAward();
                    break;

                case enumActivity.Activity_NewPlayerAward:
                    detail = new CActivityNewPlayerAward();
                    break;

                case enumActivity.Activity_LoginAward:
                    detail = new CActivityLoginAward();
                    break;

                case enumActivity.Activity_OnlineAward:
                    detail = new CActivityOnlineAward();
                    break;

                case enumActivity.Activity_FstWinAward:
                    detail = new CActivityFirstWinAward();
                    break;

                case enumActivity.Activity_DoubleAward:
                    detail = new CActivityDoubleAward();
                    break;

                case enumActivity.Activity_UpgradeLevelNew:
                    detail = new CLevelFastActivity();
                    break;

                case enumActivity.Activity_CardAward:
                    detail = new CCardActivity();
                    break;
                case enumActivity.Activity_SignAward:
                    detail = new CSignActivity();
                    break;

                case enumActivity.Activity_LevelAward:
                    detail = new CLevelActivity();
                    break;

                case enumActivity.Activity_Valentine_Day:
                    detail = new CValentineDayActivity();
                    break;

                case enumActivity.Activity_New_Year_Eve:
                    detail = new CNewYearEveActivity();
                    break;

                case enumActivity.Activity_SignIn_new:
                    detail = new CSignInNewActivity();
                    break;

                case enumActivity.Activity_DayRecharge:
                    detail = new CActivityDayRechargeAward();
                    break;
                case enumActivity.Activity_InGuildAward:
                    detail = new CActivityInGuild();
                    break;

                case enumActivity.Activity_ComulRecharge:
                    detail = new CActivityComulRechargeAward();
                    break;

                case enumActivity.Activity_ItemExchange:
                    detail = new CActivityItemExchange();
                    break;

                case enumActivity.Activity_Trevi_Discount:
                    detail = new CActivityTreviDiscount();
                    break;

                case enumActivity.Activity_SingleRechargeDiscount:
                    detail = new CActivitySingleRechargeDiscount();
                    break;

                case enumActivity.Activity_AccumulateRechargeDiscount:
                    detail = new CActivityAccumulateRechargeDiscount();
                    break;

                case enumActivity.Activity_AccumulateUseSpeaker:
                    detail = new CActivityAccumulateUseSpeaker();
                    break;

                case enumActivity.Activity_AccumulateGoldWish:
                    detail = new CActivityAccumulateGoldWish();
                    break;

                case enumActivity.Activity_AccumulateDiamondWish:
                    detail = new CActivityAccumulateDiamondWish();
                    break;

                case enumActivity.Activity_BuyGiftPackage:
                    detail = new CActivityBuyGiftPackage();
                    break;
                case enumActivity.Activity_Member:
                    detail = new CActivityMember();
                    break;

                case enumActivity.Activity_RechargeRebate:
                    detail = new CActivityRechargeRebate();
                    break;

                case enumActivity.Activity_KeepLogin:
                    detail = new CActivityKeepLogin();
                    break;

                case enumActivity.Activity_DuobaoDiscount:
                    detail = new CDuobaoDiscount();
                    break;
            }

            if ( detail == null )
            {
                // Reached only for ids not matched above; an id without a config entry or with an
                // unknown template name yields Max, which matches no case here, so Create returns
                // null.
                enumActivityTempleteType templete_type = CActivityConfig.GetInstance().GetTempleteType(activity_id);
                switch ( templete_type )
                {
                    case enumActivityTempleteType.SingleLevel:
                        detail = new CActivityAwardSingleLevel();
                        break;

                    case enumActivityTempleteType.MultiLevel:
                        detail = new CActivityAwardTemplete();
                        break;

                    case enumActivityTempleteType.MultiLevelWithMoney:
                        detail = new CActivityAwardTempleteWithMoney();
                        break;

                    case enumActivityTempleteType.AdvertiseModel:
                        detail = new CActivityAdvertiseModel();
                        break;

                }
            }

            if ( detail != null )
            {
                // The time lists are stored by reference, replacing the empty lists from the
                // constructor, and may be null.
                detail.ActivityID = activity_id;
                detail.startTime = timeStart;
                detail.endTime = timeEnd;
            }


            return detail;

        }


        /// <summary>
        /// Entry point for new server data: a false Deserial result marks the data not ready and
        /// also clears IsNewUpdate, so a failed parse is never flagged as new.
        /// </summary>
        public void OnFreshData(CDataArray msg)
        {
            /*填充数据*/
            this.m_isDataReady = Deserial(msg);
            this.IsNewUpdate = this.m_isDataReady;
        }


        /// <summary>
        /// Empty hooks; subclasses override only those that apply, so calling one a subclass does
        /// not override does nothing.
        /// </summary>
        public virtual void FreshLocalData() { }
        public virtual void FreshAwardState(int index) { }
        /// <summary>
        /// An int argument binds to the int overload, which C# prefers over this one, so a caller
        /// must pass a float to reach an override of this version.
        /// </summary>
        public virtual void FreshAwardState(float index) { }
        public virtual void AchieveConditionFunction() { }

        /// <summary>
        /// Orders tiers by state priority first and by Condition second, passing both keys to
        /// SortFunctor2 with the flag set to true.
        /// </summary>
        protected virtual int SortFunctor_Int(CAwardInfo<int> lth, CAwardInfo<int> rth)
        {
            return CSortTemplete.SortFunctor2<int>(
                                    new SortKeyInfo<int>(GetStatePriority(lth.AwardState), GetStatePriority(rth.AwardState), true),
                                    new SortKeyInfo<int>(lth.Condition, rth.Condition, true)
                                        );
        }

        /// <summary>
        /// Same ordering for float thresholds; the int priorities are widened to float for the
        /// first key.
        /// </summary>
        protected virtual int SortFunctor_Float(CAwardInfo<float> lth, CAwardInfo<float> rth)
        {
            return CSortTemplete.SortFunctor2<float>(
                       new SortKeyInfo<float>(GetStatePriority(lth.AwardState), GetStatePriority(rth.AwardState), true),
                       new SortKeyInfo<float>(lth.Condition, rth.Condition, true)
                           );
        }

        /// <summary>
        /// Claimable tiers get the lowest number, then unclaimable, then claimed; any other state
        /// gets int.MaxValue, the far end of the key.
        /// </summary>
        protected virtual int GetStatePriority(enumAwardState state)
        {
            switch (state)
            {
                case enumAwardState.EnableAccept:  return 0;
                case enumAwardState.DisableAccept: return 1;
                case enumAwardState.Accepted:      return 2;
            }

            return int.MaxValue;
        }

        #endregion

        #region Properties

        public string ActivityName
        {
            get
            {
                // An empty stored name falls back to the config's name_short; with no such entry,
                // activity 12 shows name_short_12. Setting the name to empty restores the
                // fallback.
                return m_activityName != "" ? m_activityName : CActivityConfig.GetInstance().GetString(ActivityID, "name_short", "name_short_" + ActivityID);
            }

            set
            {
                m_activityName = value;
            }
         
        }

        public string ActivityDescription
        {
            get 
            {
                // Same fallback as the name, but a missing description yields an empty string.
                return m_activityDesc != "" ? m_activityDesc : CActivityConfig.GetInstance().GetString(ActivityID, "description_activity", "");
            }

            set
            {
                m_activityDesc = value;
            }
        }


        public int ActivityID
        {
            get
            {
                return m_activityID;
            }
            set
            {
                m_activityID = value;
            }
        }

        /// <summary>
        /// Also set by OnFreshData from Deserial's result; the public setter lets callers change it
        /// directly.
        /// </summary>
        public bool IsDataReady
        {
            get
            {
                return m_isDataReady;
            }

            set
            {
                m_isDataReady = value;
            }
        }

        /// <summary>
        /// Raised by OnFreshData after a successful parse; the setter lets callers clear it.
        /// </summary>
        public bool IsNewUpdate
        {
            get
            {
                return m_isNewUpdate;
            }
            set
            {
                m_isNewUpdate = value;
            }
        }

        /// <summary>
        /// Null when the detail came from the Create overload that takes an index.
        /// </summary>
        public List<int> startTime
        {
            get
            {
                return m_startTime;
            }
            set
            {
                m_startTime = value;
            }
        }

        public List<int> endTime
        {
            get
            {
                return m_endTime;
            }
            set
            {
                m_endTime = value;
            }
        }

        /// <summary>
        /// Read inside the cumulative recharge Deserial, so it must be set before OnFreshData runs.
        /// </summary>
        public bool needSort
        {
            get
            {
                return m_needSort;
            }

            set
            {
                m_needSort = value;
            }
        }

        #endregion Properties




    }
}
