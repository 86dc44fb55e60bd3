/*
 * Keeps the client-side state of the idol show pages and builds the requests for them: one cached
 * idol list per page, the Top10 week parameters, the player's own entry and two change flags that
 * the interface polls. Requests are built as CDataArray messages, filled by Push in field order
 * and completed by Flush. Callers feed reply data back through Add, AddSearchResult,
 * SetIdolDetail, SetIdolPhoto and the Set/Refresh methods, which update the lists and raise events
 * that interface code subscribes to. Most lookups by user id depend on CurrentPage, so the page
 * must be set first: the card view reads the search list and the HitRank page reads the
 * HitRankList list. The single instance is created lazily by GetInstance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    // 偶像秀manager
    // 管理 偶像中心页面信息

    #region Enum

    // 排行榜 时间段类型
    public enum enumRankTimeType
    {
        HitRankList = 0,
        HistradeRankList,
        RecentTradeRankList,
        MaxNum
    }
    // 排行榜 性别榜
    public enum enumRankOrderSex
    {
        Man = 0,
        Woman,
        MaxNum
    }
    // 偶像秀页面
    public enum enumIdolShowPage
    {
        /// <summary>
        /// Sits below the first real page. GetIdolIndex, both GetIdolInfo overloads and
        /// ChangeHasPraiseState treat this view as the search page and read the search list.
        /// </summary>
        enumIdolShowFromCard = -1,
        enumIdowShowPageHitRank = 0,		// 人气榜
        enumIdolShowPageTop10,				// 上周TOP10
        enumIdolShowPageCollect,			// 偶像收藏
        enumIdolShowPageSearch,             // 偶像搜索
        enumIdolShowPageHitRankList,		// 人气榜列表

        /// <summary>
        /// The constructor uses this as the starting "no page" value. No list is ever filed under
        /// it, and RequestCurrentList sends nothing while it is current.
        /// </summary>
        enumIdolShowPageMax,
    }
    #endregion

    public class CIdolShowManager
    {
        #region Event
        /// <summary>
        /// Every event built on this delegate gets a fresh CDataArray made by the notifier, with
        /// fields in the order they were pushed. Handlers read them by position.
        /// </summary>
        public delegate void DataRefreshCallBack(CDataArray data);

        public event DataRefreshCallBack resetCollectList;                         // 重置收藏列表
        public event DataRefreshCallBack refreCollectState;                   // 根绝返回的消息，刷新对应人的收藏状态
        public event DataRefreshCallBack showSerch;                       // 显示搜索结果的提示信息“没找到”
        public event DataRefreshCallBack refreshTop10;                    //刷新TOPpanel标题
        public event DataRefreshCallBack showDetail;                      // 显示偶像信息
        public event DataRefreshCallBack refreshCollect;                  // 刷新已有收藏数目
        public event DataRefreshCallBack refreshMyRank;
        public event DataRefreshCallBack refreshSelfPopularity;           // 刷新已经收到的人气值
        public event DataRefreshCallBack refreshSelfPhotos;               // 刷新自己的相册
        public event DataRefreshCallBack interactCallback;                // 赠送(ClothPanel 的)回调
        public event DataRefreshCallBack refreshNoRankData;               // 刷新未上榜数据
        public event DataRefreshCallBack refreshGiftPanel;                // 刷新偶像秀面板
        /// <summary>
        /// These two events pass the PopularInfo object as received instead of wrapping it in a
        /// CDataArray.
        /// </summary>
        public event SendPopularLogDetail sendPopularLogDetail;           // 接受偶像人气详细日志
        public event SendPopularLogDetail refreshSelfPopularityInfo;      // 刷新获得人气值详细数据 
        public delegate void SendPopularLogDetail(PopularInfo info);
        
        #endregion

        #region Function
        /// <summary>
        /// Creates the single instance on first call and returns that same object on every later
        /// call. The constructor is private, so this is the only way to get one.
        /// </summary>
        public static CIdolShowManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CIdolShowManager();
            }
            return s_Instance;
        }
        private CIdolShowManager()
        {
            // Starting at Max means no page list is chosen until a caller sets CurrentPage.
            m_ActivePage = enumIdolShowPage.enumIdolShowPageMax;
            s_listIdols = new Dictionary<enumIdolShowPage, List<CIdolInfo>>();
            m_PopularityPlayId = new List<long>();
        }
        /// <summary>
        /// A plain setter: changing the page neither clears any list nor sends a request. Callers
        /// pair it with RequestCurrentList when they need fresh data.
        /// </summary>
        public enumIdolShowPage CurrentPage 
        {
            set { m_ActivePage = value; }
            get { return m_ActivePage; }
        }
        public void OpenPopularity()
        {
            Camera cm = CRoot.GetInstance().GetCamera().GetUICamera();
            // Without a UI camera the popularity window is not shown, and nothing else happens.
            if (null == cm)
            {
                return;
            }
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Popularity);
        }
        public void OnDestroyUI()
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Popularity);
        }
        /// <summary>
        /// Zero means no rank is waiting to be shown. Any other value is shown once by
        /// ShowLastWeekRank.
        /// </summary>
        public void SetLastWeekTop10Rank(int rank)
        {
            lastWeekSelfRank = rank;
        }

        public void ShowLastWeekRank()
        {
            if (lastWeekSelfRank != 0)
            {
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_RankingsPanel);
                GameObject panel = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_RankingsPanel);
                // The panel or its component may be missing. In that case the window is still
                // shown, only without the rank number.
                uiIdowShowLastWeekTop10 lastweekTop10 = panel != null ? panel.GetComponent<uiIdowShowLastWeekTop10>() : null;
                if (null != lastweekTop10)
                {
                    lastweekTop10.SetRankNum(lastWeekSelfRank);
                }
                // Resetting to zero makes the rank show only once per SetLastWeekTop10Rank call,
                // even if the component was not found.
                lastWeekSelfRank = 0;
            }
        }
        /// <summary>
        /// The two flags are set to true here by Add, AddSearchResult, SetIdolPhoto and
        /// ChangeHasPraiseState. Only callers passing false, or DelIdolAll for the rank flag, clear
        /// them.
        /// </summary>
        public void SetRankListChanged(bool b)
        {
            rankListChanged = b;
        }
        public void SetSearchTableChanged(bool b)
        {
            searchTableChanged = b;
        }
        public bool IfSearchTableChaged()
        {
            return searchTableChanged;
        }
        public bool IfRankListChanged()
        {
            return rankListChanged;
        }
        //请求 刷新当前排行列表
        public void RequestCurrentList()
        {
            // Only the three list pages refresh (the popularity list's page is HitRankList, the
            // window's, or HitRank); search and card pages send nothing.
            // The sex and type saved by the last request are reused.
            if (CurrentPage == enumIdolShowPage.enumIdowShowPageHitRank || CurrentPage == enumIdolShowPage.enumIdolShowPageHitRankList)
            {
                RequestHitRankList(curHitRankSex);
            }
            else if (CurrentPage == enumIdolShowPage.enumIdolShowPageTop10)
            {
                // The Top10 refresh always restarts at position 0. It reuses the stored type
                // together with the year and volume properties.
                RequestTop10RankList(0, curTop10Ntype);
            }
            else if (CurrentPage == enumIdolShowPage.enumIdolShowPageCollect)
            {
                RequestCollectRankList();
            }
        }

        // 请求人气榜排行信息
        public void RequestHitRankList(int sex)
        {
            // Stored so that RequestCurrentList and CurHitRankSex repeat the last sex chosen. The
            // default 0 matches enumRankOrderSex.Man.
            curHitRankSex = sex;
            CDataArray data = new CDataArray();
            data.Push(1531);
            data.Push(sex);
            data.Flush();
        }

        // 请求偶像收藏信息
        public void RequestCollectRankList()
        {
            CDataArray data = new CDataArray();
            data.Push(1534);
            data.Flush();
        }

        //请求 上周top10信息
        public void RequestTop10RankList(int Pos, int nType)
        {
            // Kept for RequestCurrentList. ChooseWomanOrMan passes the sex value here as the type.
            curTop10Ntype = nType;
            CDataArray data = new CDataArray();
            data.Push(1532);
            // Year and volume come from properties that callers must set beforehand. Until then
            // both are 0.
            data.Push(CurNYear);
            data.Push(CurNVolume);
            data.Push(Pos);
            data.Push(nType);
            data.Flush();
        }

        //请求 查看偶像获取人气详情
        public void RequestPopularityDetail(long nUserId, long nOnwerId)
        {
            CDataArray data = new CDataArray();
            data.Push(1537);
            data.Push(nUserId);
            data.Push(nOnwerId);
            data.Flush();
        }

        //请求 个人人气排行日志
        public void RequestMyPopularityList(long userId)
        {
            CDataArray data = new CDataArray();
            data.Push(1539);
            data.Push(userId);
            data.Flush();
        }

        // 请求搜索偶像
        public void RequestQueryIdol(long userId)
        {
            CDataArray data = new CDataArray();
            data.Push(1535);
            data.Push(userId);
            data.Flush();
        }

        // 请求 赠送
        public void RequestPresent(enumIdolPresentType type, long userId, int giftId, int nAmount)
        {
            CDataArray data = new CDataArray();
            // Only the praise type builds and flushes a message, and its count field is fixed at
            // 1. For any other type the array is created and nothing is sent.
            if (type == enumIdolPresentType.praise)    // 点赞
            {
                data.Push(1007);
                data.Push(userId);
                data.Push(1);
                data.Flush();
            }
        }

        // 收藏 or 删除收藏偶像
        public void RequestIdolCollect(int type, long userID)
        {
            CDataArray data = new CDataArray();
            data.Push(1533);
            data.Push(type);
            data.Push(userID);
            data.Flush();
        }
        public void RequestQueryIdolDetail(long userId)
        {
            CDataArray data = new CDataArray();
            data.Push(1538);
            // Only the HitRank page pushes 1. Every other page, including HitRankList and the card
            // view, pushes 2.
            if (CurrentPage == enumIdolShowPage.enumIdowShowPageHitRank)
            {
                data.Push(1);
            }
            else
            {
                data.Push(2);
            }
            data.Push(userId);
            data.Flush();
        }

        /// <summary>
        /// Returns null both for a page with no list and for an index outside 0 to Count-1.
        /// GetIdolInfo(int) instead returns an empty CIdolInfo in those cases.
        /// </summary>
        public CIdolInfo GetIdol(enumIdolShowPage type, int nIndex)
        {
            if (!s_listIdols.ContainsKey(type))
            {
                return null;
            }
            if (0 > nIndex || s_listIdols[type].Count <= nIndex)
            {
                return null;
            }
            return s_listIdols[type][nIndex];
        }

        public void Add(CIdolInfo idolInfo, enumIdolShowPage type)
        {
            // The page is mapped to its storage key: HitRank goes to HitRankList, Top10 stays
            // Top10, and every other value goes to Collect. For example, Add(info,
            // enumIdolShowPageSearch) appends to the collect list, and so does passing HitRankList
            // itself.
            enumIdolShowPage listKey = type == enumIdolShowPage.enumIdowShowPageHitRank ? enumIdolShowPage.enumIdolShowPageHitRankList
                : (type == enumIdolShowPage.enumIdolShowPageTop10 ? type : enumIdolShowPage.enumIdolShowPageCollect);
            if (!s_listIdols.ContainsKey(listKey))
            {
                s_listIdols.Add(listKey, new List<CIdolInfo>());
            }
            if (type == enumIdolShowPage.enumIdowShowPageHitRank)
            {
                // Lists filed under HitRank are stored under the HitRankList key.
                s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList].Add(idolInfo);
            }
            else if (type == enumIdolShowPage.enumIdolShowPageTop10)
            {
                s_listIdols[enumIdolShowPage.enumIdolShowPageTop10].Add(idolInfo);
            }
            else
            {
                s_listIdols[enumIdolShowPage.enumIdolShowPageCollect].Add(idolInfo);
            }

            // The rank-changed flag is raised for every target list, the collect and Top10 lists
            // included.
            SetRankListChanged(true);
        }
        /// <summary>
        /// Results accumulate across searches. Earlier entries stay until ClearPerList(Search) or
        /// DelIdolAll empties the list.
        /// </summary>
        public void AddSearchResult(CIdolInfo info)
        {
            if (!s_listIdols.ContainsKey(enumIdolShowPage.enumIdolShowPageSearch))
            {
                s_listIdols.Add(enumIdolShowPage.enumIdolShowPageSearch, new List<CIdolInfo>());
            }
            s_listIdols[enumIdolShowPage.enumIdolShowPageSearch].Add(info);
            SetSearchTableChanged(true);
        }
        /// <summary>
        /// Searches only the list of the current page; the card view is treated as the search page,
        /// and the HitRank page as its HitRankList list.
        /// Returns -1 when the page has no list or the user is absent.
        /// </summary>
        public int GetIdolIndex(long userId)
        {
            int index = -1;
            enumIdolShowPage page = CurrentPage;
            if (page == enumIdolShowPage.enumIdolShowFromCard)
            {
                page = enumIdolShowPage.enumIdolShowPageSearch;
            }
            else if (page == enumIdolShowPage.enumIdowShowPageHitRank)
            {
                page = enumIdolShowPage.enumIdolShowPageHitRankList;
            }
            if (!s_listIdols.ContainsKey(page))
            {
                return index;
            }
            if (page == enumIdolShowPage.enumIdolShowFromCard)
            {
                index = 0;
            }
            else
            {
                // A linear scan in which the first entry with a matching id wins. Any later
                // duplicates of the same user are never returned.
                for (int i = 0; i < s_listIdols[page].Count; ++i)
                {
                    if (s_listIdols[page][i]._userID == userId)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }
        /// <summary>
        /// Only the HitRank page (searched in its HitRankList list) and the Collect page are
        /// scanned. Any other page returns -1, including HitRankList passed directly.
        /// </summary>
        public int GetIdolIndex(long userId, enumIdolShowPage page)
        {
            int index = -1;
            if (page == enumIdolShowPage.enumIdowShowPageHitRank)
            {
                for (int i = 0; i < s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList].Count; ++i)
                {
                    if (userId == s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList][i]._userID)
                    {
                        index = i;
                        break;
                    }
                }
            }
            if (page == enumIdolShowPage.enumIdolShowPageCollect)
            {
                for (int i = 0; i < s_listIdols[enumIdolShowPage.enumIdolShowPageCollect].Count; ++i)
                {
                    if (userId == s_listIdols[enumIdolShowPage.enumIdolShowPageCollect][i]._userID)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }
        /// <summary>
        /// Reads fields by position from 1: userId, praise, has-praised, gift count, fashion count,
        /// photo count, then one id per photo. With a photo count of 2, the ids are at 7 and 8. The
        /// idol is looked up in the current page's list only, so nothing changes when the user is
        /// not listed there.
        /// </summary>
        public void SetIdolDetail(CDataArray msg)
        {
            int index = 0;
            long userId = msg.GetLong(++index);
            CIdolInfo info = GetIdolInfo(userId);
            if (info == null)
            {
                return;
            }
            info._userID = userId;
            info._nPraise = msg.GetInt(++index);
            info._nHasPraised = msg.GetInt(++index);
            info._nGiveGiftCount = msg.GetInt(++index);
            info._nGiveFashCount = msg.GetInt(++index);
            info._nPhotoCount = msg.GetInt(++index);
            // The old ids are cleared before refilling, so a smaller count leaves no stale ids
            // behind.
            info._photoIds.Clear();
            for (int i = 0; i < info._nPhotoCount; ++i)
            {
                info._photoIds.Add(msg.GetLong(++index));
            }
            
            // The detail listener receives only the user id and reads the updated entry back
            // through GetIdolInfo.
            if (showDetail != null)
            {
                CDataArray arraydata = new CDataArray();
                arraydata.Push(userId);
                showDetail.Invoke(arraydata);
            }
        }
        /// <summary>
        /// Payload layout: count first, then count photo ids from index 2; every copy refreshed
        /// below reads those same ids.
        /// </summary>
        public void SetIdolPhoto(long userId, CDataArray data)
        {
            int index = 0;
            int nCount = data.GetInt(++index);
            // The player's own copy changes only when the ids match and the count is positive. It
            // gets a new list, so references to the old list keep the old ids.
            if (selfInfo._userID == userId && nCount > 0)
            {
                selfInfo._nPhotoCount = nCount;
                selfInfo._photoIds = new List<long>(nCount);
                for (int i = 0; i < nCount; ++i)
                {
                    selfInfo._photoIds.Add(data.GetLong(++index));
                }
            }
            // The overload above takes the HitRank page and searches its HitRankList list.
            int indexInHitRank = GetIdolIndex(userId, enumIdolShowPage.enumIdowShowPageHitRank);
            int indexInCollect = GetIdolIndex(userId, enumIdolShowPage.enumIdolShowPageCollect);
            // With a count of 0, no copy changes and the flag is not raised. With a count of 3,
            // each copy reads ids from positions 2, 3 and 4, the same positions the self copy read
            // through ++index.
            if (indexInHitRank != -1 && nCount > 0)
            {
                s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList][indexInHitRank]._nPhotoCount = nCount;
                s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList][indexInHitRank]._photoIds = new List<long>(nCount);
                for (int i = 0; i < nCount; ++i)
                {
                    s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList][indexInHitRank]._photoIds.Add(data.GetLong(2 + i));
                }
                this.SetRankListChanged(true);
            }
            if (indexInCollect != -1 && nCount > 0)
            {
                s_listIdols[enumIdolShowPage.enumIdolShowPageCollect][indexInCollect]._nPhotoCount = nCount;
                s_listIdols[enumIdolShowPage.enumIdolShowPageCollect][indexInCollect]._photoIds = new List<long>(nCount);
                for (int i = 0; i < nCount; ++i)
                {
                    s_listIdols[enumIdolShowPage.enumIdolShowPageCollect][indexInCollect]._photoIds.Add(data.GetLong(2 + i));
                }
                this.SetRankListChanged(true);
            }
        }
        /// <summary>
        /// Removes only the first matching entry. It raises neither a flag nor an event, so callers
        /// refresh the collect view themselves.
        /// </summary>
        public void DeleteCollectIdol(long userId)
        {
            int index = -1;
            if (!s_listIdols.ContainsKey(enumIdolShowPage.enumIdolShowPageCollect))
            {
                return;
            }
            for (int i = 0; i < s_listIdols[enumIdolShowPage.enumIdolShowPageCollect].Count; ++i)
            {
                if (s_listIdols[enumIdolShowPage.enumIdolShowPageCollect][i]._userID == userId)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                s_listIdols[enumIdolShowPage.enumIdolShowPageCollect].RemoveAt(index);
            }
        }
        
        //交互以后，刷新交互后各种值
        public void GetPresent(int present, long userid, int addvalue, int welcomeValue)
        {
            // The welcome value grows by addvalue whenever the idol is in the current page's list.
            // One counter also grows by present code: 1 for praise, 4 for gifts, 3 for fashion.
            // For example, code 4 with addvalue 2 adds 2 to both the welcome value and the gift
            // count. Any other code changes only the welcome value.
            CIdolInfo info = GetIdolInfo(userid);
            if (info != null)
            {
                info._nWelcomeValue = info._nWelcomeValue + addvalue;

                // praise
                if (present == 1)
                {
                    info._nPraise = info._nPraise + addvalue;

                }
                //flower
                else if (present == 4)
                {
                    info._nGiveGiftCount = info._nGiveGiftCount + addvalue;
                }
                //cloth
                else if (present == 3)
                {
                    info._nGiveFashCount = info._nGiveFashCount + addvalue;
                }
            }

            CDataArray data = new CDataArray();
            data.Push(present);
            data.Push(userid);
            data.Push(addvalue);
            data.Push(welcomeValue);

            // The callback fires even when the idol was not found locally. It carries the welcome
            // value passed in, not the local sum.
            if(interactCallback!=null)
                interactCallback(data);
        }

        //切换男生女生排行显示
        public void ChooseWomanOrMan(bool isWoman)
        {
            // The cached list is cleared before the request so the interface does not show the
            // other sex's entries while the reply is pending. The popularity list's page is
            // HitRankList (the window's) or HitRank.
            if (isWoman == true)
            {
                if (CurrentPage == enumIdolShowPage.enumIdowShowPageHitRank || CurrentPage == enumIdolShowPage.enumIdolShowPageHitRankList)
                {
                    ClearPerList(enumIdolShowPage.enumIdolShowPageHitRankList);
                    RequestHitRankList((int)enumRankOrderSex.Woman);
                }
                if (CurrentPage == enumIdolShowPage.enumIdolShowPageTop10)
                {
                    ClearPerList(enumIdolShowPage.enumIdolShowPageTop10);
                    // The sex is sent as the Top10 type and saved in curTop10Ntype, so a later
                    // RequestCurrentList asks for the same sex.
                    RequestTop10RankList(0, (int)enumRankOrderSex.Woman);
                }
            }
            else
            {
                if (CurrentPage == enumIdolShowPage.enumIdowShowPageHitRank || CurrentPage == enumIdolShowPage.enumIdolShowPageHitRankList)
                {
                    ClearPerList(enumIdolShowPage.enumIdolShowPageHitRankList);
                    RequestHitRankList((int)enumRankOrderSex.Man);
                }
                if (CurrentPage == enumIdolShowPage.enumIdolShowPageTop10)
                {

                    ClearPerList(enumIdolShowPage.enumIdolShowPageTop10);
                    RequestTop10RankList(0, (int)enumRankOrderSex.Man);
                }
            }
        }
        /// <summary>
        /// Never returns null: an index outside the list gives a new empty CIdolInfo, and changes
        /// made to it are not kept anywhere. The list is chosen with the same page mapping as
        /// GetIdolIndex.
        /// </summary>
        public CIdolInfo GetIdolInfo(int index)
        {
            List<CIdolInfo> idolInfoList = null;
            if (CurrentPage == enumIdolShowPage.enumIdolShowFromCard)
            {
                idolInfoList = s_listIdols[enumIdolShowPage.enumIdolShowPageSearch];
            }
            else if (CurrentPage == enumIdolShowPage.enumIdowShowPageHitRank)
            {
                // Add stores hit-rank idols under HitRankList.
                idolInfoList = s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList];
            }
            else
            {
                idolInfoList = s_listIdols[CurrentPage];
            }
            CIdolInfo idolInfo = null;
            if (idolInfoList != null && index >= 0 && index < idolInfoList.Count)
            {
                idolInfo = idolInfoList[index];
            }
            if (idolInfo != null)
            {
                return idolInfo;
            }
            return new CIdolInfo();
        }
        /// <summary>
        /// Returns null when the user is not in the current page's list. It picks its list with the
        /// same mapping as GetIdolIndex, so the index points into that same list.
        /// </summary>
        public CIdolInfo GetIdolInfo(long userId)
        {
            CIdolInfo info = null;
            int index = GetIdolIndex(userId);
            if (index != -1)
            {
                if (CurrentPage == enumIdolShowPage.enumIdolShowFromCard)
                {
                    info = s_listIdols[enumIdolShowPage.enumIdolShowPageSearch][index];
                }
                else if (CurrentPage == enumIdolShowPage.enumIdowShowPageHitRank)
                {
                    info = s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList][index];
                }
                else
                {
                    info = s_listIdols[CurrentPage][index];
                }
            }
            return info;
        }
        /// <summary>
        /// Uses the key as given, with no page mapping. The hit-rank count must therefore be asked
        /// for with HitRankList, not HitRank.
        /// </summary>
        public int GetIdolCount(enumIdolShowPage type)
        {
            if (!s_listIdols.ContainsKey(type))
            {
                return 0;
            }
            return s_listIdols[type].Count;
        }
        /// <summary>
        /// Drops every list, including search results, and clears the rank flag. The search flag
        /// keeps its value.
        /// </summary>
        public void DelIdolAll()
        {
            s_listIdols.Clear();
            rankListChanged = false;
        }
        /// <summary>
        /// Empties the list but keeps its key, so later lookups on that page find an empty list
        /// rather than no list.
        /// </summary>
        public void ClearPerList(enumIdolShowPage type)
        {
            if (!s_listIdols.ContainsKey(type))
            {
                return;
            }
            s_listIdols[type].Clear();
        }

        public void RefreshCollectList()
        {
            if (resetCollectList != null)
            {
                // The reset event carries an empty array, and listeners rebuild from the cached
                // lists.
                resetCollectList(new CDataArray());
            }
        }
        public void RefreshCollectState(int isAdd, long userId)
        {
            if (refreCollectState != null)
            {
                CDataArray data = new CDataArray();
                // Payload order: the add-or-remove value as received, then the user id.
                data.Push(isAdd);
                data.Push(userId);
                refreCollectState(data);
            }
        }
        // Top10 参数
        public int CurNYear 
        {
            // Sent as the year field of every Top10 request, with CurNVolume sent right after it.
            get { return curNYear; }
            set { curNYear = value; }
        }
        public int CurNVolume 
        {
            get { return curNVolume; }
            set { curNVolume = value; }
        }
        public int IsTopLeftEnd 
        {
            // Only the value 1 counts as an end in SetTop10TitleRefresh. Any other value counts as
            // not at the end.
            set { isTopLeftEnd = value; }
            get { return isTopLeftEnd; }
        }

        public string Top10Date 
        {
            get { return top10Date; }
            set { top10Date = value; }
        }
        public int IsTopRightEnd 
        {
            set { isTopRightEnd = value; }
            get { return isTopRightEnd; }
        }
        public void SetTop10TitleRefresh()
        {
            // Packs the two end flags into one code: left alone gives 1, right alone gives 2, both
            // give 3, neither gives 0. For example, IsTopLeftEnd 1 and IsTopRightEnd 0 give 1.
            int result = 0;
            if (IsTopRightEnd == 1 && isTopLeftEnd == 1)
            {
                result = 3;
            }
            else if (IsTopRightEnd == 1)
            {
                result = 2;
            }
            else if (isTopLeftEnd == 1)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            CDataArray data = new CDataArray();
            data.Push(CurNYear);
            data.Push(CurNVolume);
            // Payload order: year, volume, date text, end code. The date may be null if it was
            // never set.
            data.Push(Top10Date);
            data.Push(result);

            if (refreshTop10 != null)
                refreshTop10(data);
        }

        /// <summary>
        /// Like the other notifiers, this does nothing when nothing subscribes to refreshCollect.
        /// </summary>
        public void SetCollectTitle(int collectNum)
        {
            CDataArray data = new CDataArray();
            data.Push(collectNum);
            if (refreshCollect != null)
                refreshCollect(data);
        }
        // 搜索提示
        public void GetSearchPrompt(int state, bool isSelf)
        {
            // State 1 sends the no-result text. State 2 sends the not-an-idol text, picked by
            // whether the search was for the player. Any other state, or having no listener, sends
            // nothing.
            CDataArray cData = new CDataArray();
            if (showSerch != null)
            {
                if (state == 1)
                {
                    cData.Push(CIdolConfig.GetInstance().GetStr("search_no_result"));
                    showSerch(cData);
                    return;
                }
                if (state == 2)
                {
                    if (isSelf)
                    {
                        cData.Push(CIdolConfig.GetInstance().GetStr("self_not_Idol"));
                    }
                    else
                    {
                        cData.Push(CIdolConfig.GetInstance().GetStr("search_not_idol"));
                    }
                    showSerch(cData);
                }
            }
        } 

        //改变点赞状态
        public void ChangeHasPraiseState(long userid,CIdolInfo idol)
        {
            // Replaces the whole entry at the found index in the current page's list with the
            // object passed in. The raise of the rank flag happens only when the user was found.
            int index = GetIdolIndex(userid);
            if (index != -1)
            {
                if (CurrentPage == enumIdolShowPage.enumIdolShowFromCard)
                {
                    s_listIdols[enumIdolShowPage.enumIdolShowPageSearch][index] = idol;
                }
                else if (CurrentPage == enumIdolShowPage.enumIdowShowPageHitRank)
                {
                    s_listIdols[enumIdolShowPage.enumIdolShowPageHitRankList][index] = idol;
                }
                else
                {
                    s_listIdols[CurrentPage][index] = idol;
                }
                SetRankListChanged(true);
            }
        }

        //设置自己的数据
        public CIdolInfo SelfInfo
        {
            set { selfInfo = value; }
            get { return selfInfo; }
        }
        public void SetSelfInfo(CIdolInfo info)
        {
            // Stores the entry first, then sends its current rank index to the rank listener.
            SelfInfo = info;
            if (refreshMyRank != null)
            {
                CDataArray data = new CDataArray();
                data.Push(info._CurrRankIndex);
                refreshMyRank(data);
            }
        }

        public void RequestIdodGiftList()
        {
            CDataArray cd = new CDataArray();

            // The request carries only its leading constant.
            cd.Push(1555);

            cd.Flush();
        }

        public void UseIdolGift( long userId, int configId, int num)
        {
            var cd = new CDataArray();
            // Field order after the constant: target user id, gift config id, count.
            cd.Push(1556);
            cd.Push(userId);
            cd.Push(configId);
            cd.Push(num);
            cd.Flush();
        }

        // 设置获得人气值数据
        public bool M_IsTargetSelf
        {
            // These two values are only stored here. Nothing in this class reads them.
            set { m_IsTargetSelf = value; }
            get { return m_IsTargetSelf; }
        }
        public long M_TargetUserId
        {
            set { m_TargetUserId = value; }
            get { return m_TargetUserId; }
        }
        public void  SetPopularitySelfData(int type, int t_PraiseNum, int t_roseNum,int t_LilyNum,int t_perfumeNum,int t_crystalNum,int t_ClothNum)
        {
            // Payload order: type, praise, rose, lily, perfume, crystal, cloth counts.
            if (refreshSelfPopularity != null)
            {
                CDataArray data = new CDataArray();
                data.Push(type);
                data.Push(t_PraiseNum);
                data.Push(t_roseNum);
                data.Push(t_LilyNum);
                data.Push(t_perfumeNum);
                data.Push(t_crystalNum);
                data.Push(t_ClothNum);
                refreshSelfPopularity(data);
            }
        }

        //刷新数据,未上榜
        public void RefreshNoRankList(CDataArray cd)
        {
            // Forwards the caller's array unchanged. Listeners read the same object, with no copy
            // made here.
            if (refreshNoRankData != null)
                refreshNoRankData(cd);
        }

        // 刷新获得人气值详细数据
        public void RefreshSelfPopularityInfo(PopularInfo info)
        {
            if (refreshSelfPopularityInfo != null)
            {
                refreshSelfPopularityInfo(info);
            }
        }

        // 打开人气获取详细页面
        public void SetPopularityDetail(PopularInfo info)
        {
            if (sendPopularLogDetail != null)
            {
                sendPopularLogDetail(info);
            }
        }

        // 刷新偶像秀面板
        public void RefreshGiftPanel(CDataArray cd)
        {
            if (refreshGiftPanel != null)
                refreshGiftPanel(cd);
        }

        public int CurHitRankSex
        {
            // Read-only here. Only RequestHitRankList changes it.
            get { return this.curHitRankSex; }
        }
        // 刷新相册 不涉及自己
        public void RefreshIdolAlbum(CDataArray cd)
        {
            // Passes the array on unchanged to the album listener.
            if (refreshSelfPhotos != null)
                refreshSelfPhotos(cd);
        }
        #endregion

        #region Data
        //偶像秀 界面
        private enumIdolShowPage m_ActivePage;
        //lasr week rank
        private int lastWeekSelfRank;
        
        /// <summary>
        /// Public values kept on the singleton for callers to share. This class itself only creates
        /// the m_PopularityPlayId list in the constructor.
        /// </summary>
        public int MaxClothNum;
        public int MaxPraiseNum;
        public int MaxGiftNum;
        public int CurrentCollectNum;
        public float OriControllorPos;
        public int LastUnFoldIndex;
        public long LastSearchId;
        public long lastGiveClothId;
        public long lastGiveGiftId;
        public bool PopularityChanged;
        public List<long> m_PopularityPlayId;

        private int curHitRankSex;

        private int curNYear;
        private int curNVolume;
        /// <summary>
        /// Defaults to 0, so a Top10 refresh before any sex choice sends type 0.
        /// </summary>
        private int curTop10Ntype;
        private int isTopLeftEnd;
        private int isTopRightEnd;
        private string top10Date;

        /// <summary>
        /// Cached idol lists keyed by page. Add and AddSearchResult only ever create the
        /// HitRankList, Top10, Collect and Search keys. Lookups for the HitRank page and the card
        /// view are redirected to HitRankList and Search.
        /// </summary>
        private Dictionary<enumIdolShowPage, List<CIdolInfo>> s_listIdols;
        /// <summary>
        /// Holds the one object created by GetInstance.
        /// </summary>
        private static CIdolShowManager s_Instance;
        /// <summary>
        /// Polling flags: writers set them to true, and callers reset them after redrawing.
        /// </summary>
        private bool rankListChanged;
        private bool searchTableChanged;

        private bool m_IsTargetSelf;    // 跳转人气值记录是否是自己的
        private long m_TargetUserId;    // 跳转页面为别人的时候   偶像的Id

        /// <summary>
        /// Null until SelfInfo or SetSelfInfo assigns it. SetIdolPhoto reads its user id.
        /// </summary>
        private CIdolInfo selfInfo;
        #endregion
    }
}
