/*
 * Holds the client-side state for a couple wall and builds its outgoing requests. One
 * CoupleWallManager keeps four CDataModelList pages in a map under keys 0 to 3 and a list of
 * message-log entries. It also holds two CDataModelBool flags that tell the UI to refresh, the
 * entries currently opened in detail views, and voice callbacks that the UI sets. Each request
 * method fills a CDataArray with a code and its arguments and flushes it. Two helpers turn
 * remaining time and voice length into display text, and the time text uses Chinese or English
 * wording depending on the current language.
 */
namespace ZaldaDor.Logic
{
    using ZaldaDor.Framework;
    using ZaldaDor.Framework.Misc;
    using UnityEngine;

    /// <summary>
    /// One public wall post; restTime together with cashType gives the post's age in
    /// GetTimeDescByCashTypeAndRestTime.
    /// </summary>
    public class CoupleWallInfoUnit
    {
        public long userID;
        public string userName;
        public int voice_length;
        public string voice_url;
        public string context;
        public long restTime;
        public int cashType;
        public int highFlag;
        public int userLevel;
        public long photoID;
        public int sexID;
        public int vipLevel;
        public int memberLevel;
        public int state;
        public bool bExpress;
    }

    /// <summary>
    /// One message-log entry; SetExpressDetailResult sends the userID of the entry currently
    /// opened.
    /// </summary>
    public class MessageLogInfoUnit
    {
        public long userID;
        public string userName;
        public string context;
        public int voice_length;
        public string voice_url;
        public int process;
        public int userLevel;
        public long photoID;
        public int sexID;
        public int vipLevel;
        public int state;
        public long restTime;
    }

    public class CoupleWallManager
    {
        /// <summary>
        /// The constructor fills keys 0 to 3 with empty lists; SetCoupleWallDataMap replaces the
        /// list under a key.
        /// </summary>
        private CDataModelMap m_coupleWallDataMap = new CDataModelMap();
        private CDataModelList m_messgaeLogDataList = new CDataModelList();
        private CDataModelBool m_needFreshCoupleWallUI = new CDataModelBool();
        private CDataModelBool m_needFreshMessageLogUI = new CDataModelBool();
        private static CoupleWallManager s_instance;

        /// <summary>
        /// Creates empty detail objects, so CurCheckedPublicDetail and CurCheckedMessageLogDetail
        /// are non-null before any selection; an unset detail has userID 0.
        /// </summary>
        private CoupleWallManager()
        {
            CDataModelList dataItem = new CDataModelList();
            CDataModelList list2 = new CDataModelList();
            CDataModelList list3 = new CDataModelList();
            CDataModelList list4 = new CDataModelList();
            this.m_coupleWallDataMap.Set(0, dataItem);
            this.m_coupleWallDataMap.Set(1, list2);
            this.m_coupleWallDataMap.Set(2, list3);
            this.m_coupleWallDataMap.Set(3, list4);
            this.CurCheckedPublicDetail = new CoupleWallInfoUnit();
            this.CurCheckedMessageLogDetail = new MessageLogInfoUnit();
        }

        public void ClearAlreadyReadMessageLog()
        {
            CDataArray param = new CDataArray();
            param.Push(0x655);
            param.Flush();
        }

        public void DeleteCoupleWallInfo()
        {
            CDataArray param = new CDataArray();
            param.Push(0x658);
            param.Flush();
        }

        /// <summary>
        /// context passes through the sensitive-word filter before it is pushed. The push order is
        /// target id, filtered context, then voice text, whereas PublishCoupleWallInfo pushes the
        /// voice text before the context.
        /// </summary>
        public void ExpressInCoupleWall(long targetUserID, string context, string voice_txt)
        {
            CDataArray param = new CDataArray();
            param.Push(0x659);
            param.Push(targetUserID);
            string sensitiveWordFilter = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(context);
            param.Push(sensitiveWordFilter);
            param.Push(voice_txt);
            param.Flush();
        }

        public void FollowInCoupleWall(long targetUserID)
        {
            CDataArray param = new CDataArray();
            param.Push(0x3e8);
            param.Push(targetUserID);
            param.Flush();
        }

        public global::CDataModelBool Get_NeedFreshCoupleWallUI()
        {
            return this.m_needFreshCoupleWallUI;
        }

        public global::CDataModelBool Get_NeedFreshMessageLogUI()
        {
            return this.m_needFreshMessageLogUI;
        }

        public global::CDataModelMap GetCoupleWallDataMap()
        {
            return this.m_coupleWallDataMap;
        }

        /// <summary>
        /// Casts whatever the map stores under index to CDataModelList; only keys 0 to 3 are filled
        /// by the constructor.
        /// </summary>
        public global::CDataModelList GetCoupleWallDataListByIndex(int index)
        {
            return (global::CDataModelList) this.m_coupleWallDataMap.GetValue(index);
        }

        public static CoupleWallManager GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CoupleWallManager();
            }
            return s_instance;
        }

        /// <summary>
        /// The age in seconds is the full span for the cash type minus restTime: 0x7080 for
        /// cashType 0 and 0x15180 for any other value. Under 60 seconds, including a negative age,
        /// reads as less than one minute; 61 to 3599 seconds give whole minutes; everything else
        /// gives whole hours. Example: cashType 0 and restTime 28000 give 800 seconds, shown as 13
        /// minutes.
        /// </summary>
        public string GetTimeDescByCashTypeAndRestTime(int cashType, long restTime)
        {
            string str = "";
            long elapsed = ((cashType == 0) ? 0x7080 : 0x15180L) - restTime;
            if (elapsed < 60L)
            {
                // Only the language code CN_SIMPLIFIED selects the Chinese text; any other
                // language gets the English strings.
                if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                {
                    str = "<1分钟";
                }
                else
                {
                    str = "<1 minute";
                }
                return str;
            }
            if ((elapsed > 60L) && (elapsed < 0xe10L))
            {
                int minutes = ((int) elapsed) / 60;
                if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                {
                    str = string.Format("{0}分钟前", minutes);
                }
                else
                {
                    str = string.Format("{0}minute", minutes);
                }
                return str;
            }
            // Hours are computed and shown with hour wording.
            int hours = (((int) elapsed) / 60) / 60;
            // Example: 7300 seconds give 7300 / 60 = 121, then 121 / 60 = 2 hours.
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                return string.Format("{0}小时前", hours);
            }
            return string.Format("{0}hour", hours);
        }

        /// <summary>
        /// voiceLength / 60 is already integer division, so FloorToInt changes nothing, and the
        /// seconds are the remainder. Example: 125 gives 2 and 5, shown as 2m5s through the
        /// voiceLength text entry or its {0}m{1}s fallback.
        /// </summary>
        public string GetVoiceLengthDescByVoiceLength(int voiceLength)
        {
            int minutes = Mathf.FloorToInt(voiceLength / 60);
            int seconds = voiceLength - (minutes * 60);
            return string.Format(CTextHelp.GetInstance().GetText("voiceLength", "{0}m{1}s"), minutes, seconds);
        }

        /// <summary>
        /// Pushes cash type, high flag and voice text first, with the filtered context last.
        /// </summary>
        public void PublishCoupleWallInfo(int useCashType, int highFlage, string voice_txt, string context)
        {
            CDataArray param = new CDataArray();
            param.Push(0x654);
            param.Push(useCashType);
            param.Push(highFlage);
            param.Push(voice_txt);
            string sensitiveWordFilter = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(context);
            param.Push(sensitiveWordFilter);
            param.Flush();
        }

        public void RequireCoupleWallInfo()
        {
            CDataArray param = new CDataArray();
            param.Push(0x653);
            param.Flush();
        }

        public void RequireMessageLogInfo()
        {
            CDataArray param = new CDataArray();
            param.Push(0x65a);
            param.Flush();
        }

        public void Set_CoupleWallNeedFreshUI(bool b)
        {
            this.m_needFreshCoupleWallUI.Data = b;
        }

        public void Set_MessageLogNeedFreshUI(bool b)
        {
            this.m_needFreshMessageLogUI.Data = b;
        }

        public void SetCoupleWallDataMap(int index, global::CDataModelList list)
        {
            this.m_coupleWallDataMap.Set(index, list);
        }

        /// <summary>
        /// Sends the id of the message-log entry currently opened, together with index. Set
        /// CurCheckedMessageLogDetail first; otherwise the placeholder's userID 0 is sent.
        /// </summary>
        public void SetExpressDetailResult(int index)
        {
            CDataArray param = new CDataArray();
            param.Push(0x65b);
            param.Push(this.CurCheckedMessageLogDetail.userID);
            param.Push(index);
            param.Flush();
        }

        /// <summary>
        /// Appends to the shared message-log list; duplicates are not checked here.
        /// </summary>
        public void SetMessageLogDataList(MessageLogInfoUnit data)
        {
            this.m_messgaeLogDataList.Add(data);
        }

        public MessageLogInfoUnit CurCheckedMessageLogDetail { get; set; }

        public CoupleWallInfoUnit CurCheckedPublicDetail { get; set; }

        public int CurCoupleWallInfoIndex { get; set; }

        /// <summary>
        /// Callbacks stored by the UI; this class only holds them and never invokes them itself.
        /// </summary>
        public CoupleWallManager.FreshCoupleWallExpressVoiceBtn CurFreshCoupleWallExpressVoiceBtn { get; set; }

        public CoupleWallManager.FreshCoupleWallPublishVoiceBtn CurFreshCoupleWallPublishVoiceBtn { get; set; }

        public CoupleWallManager.OnCoupleWallExpressVoiceCallBack CurExpressVoiceCallBack { get; set; }

        public CoupleWallManager.OnCoupleWallPublishVoiceCallBack CurPublishVoiceCallBack { get; set; }

        public long curExpressTargetUserID { get; set; }

        public global::CDataModelList GetMessageLogDataList()
        {
            return this.m_messgaeLogDataList;
        }

        public delegate void FreshCoupleWallExpressVoiceBtn(bool b);

        public delegate void FreshCoupleWallPublishVoiceBtn(bool b);

        public delegate void OnCoupleWallExpressVoiceCallBack(string voice_text);

        public delegate void OnCoupleWallPublishVoiceCallBack(string voice_txt);
    }
}
