/*
 * Keeps the client's list of activities in one lazily created instance. RequestActivityList
 * empties the collections and asks for the list. FreshActivityList parses the reply into three
 * places: a main display list, an independent list and buckets keyed by ActivityType. The
 * Request/Fresh detail pairs then fill single entries. Lookups by id check the main list first and
 * then the independent list. AcceptAward blocks repeat claims until AcceptAwardResult or a timed
 * reset clears the in-flight flag, and the class also caches activity textures and styles award
 * buttons from the config of CurrentActivityID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
namespace ZaldaDor.Logic
{
	public class CActivityManager
	{
		/// <summary>
		/// Texture cache keyed by file name; entries are only added or overwritten, through
		/// AddImage and RequestImageLoad.
		/// </summary>
		private Dictionary<string, Texture2D> m_dicImage;
		private bool m_is_in_update;
		private bool m_is_activity_list_ready;
		private bool m_IsNeedRefreshAll;
		private int m_AnnouceClothCount;
		private string m_AnnounceClothInfo;
		
		/// <summary>
		/// Set while an award claim is pending. AcceptAwardResult clears it, and so does
		/// InitAcceptFlag once AcceptAwardCDTime has passed.
		/// </summary>
		private bool   m_AcceptAwardIng;
		private float  AcceptAwardCDTime;
		
		/// <summary>
		/// Main display order: the header entry first, then the shown activities, then a trailing
		/// placeholder with id -1.
		/// </summary>
		private List<IActivityDetail> m_activity_detail_list;
		/// <summary>
		/// Holds display type 1 entries, display type 2 entries (which are also in the main list)
		/// and entries created on demand by RequestIndependentActivityDetail.
		/// </summary>
		private List<IActivityDetail> m_independent_activity_list;
		
		/// <summary>
		/// Buckets keyed by ActivityType. A lookup through GetIActivityDetailListByMainType adds an
		/// empty bucket for a type not yet seen.
		/// </summary>
		private Dictionary<int, List<IActivityDetail>> m_ActivityDataDictionary;	
		
		/// <summary>
		/// Static list-view slots that the manager only stores and hands back; they are not tied to
		/// the singleton instance.
		/// </summary>
		private static DMListView m_ActivityAwardList = null;		
		private static DMListView m_ActivityAdvertiseList = null;		
		private static DMListView m_ActivityKeepLoginList  = null;	
		
		public static DMListView KeepLoginList
		{
			get { return m_ActivityKeepLoginList;}
			set { m_ActivityKeepLoginList = value;}
		}
		
        public static DMListView MemberAwardList { get; set; }
		
		public static DMListView CommonActivityAwardList
		{
			get { return m_ActivityAwardList; }
			set { m_ActivityAwardList = value; }
		}
		
		public static DMListView CommonActivityAdvertiseList
		{
			get { return m_ActivityAdvertiseList; }
			set { m_ActivityAdvertiseList = value; }
		}
		
		/// <summary>
		/// Stays -1 until a page sets it. Award claims, time formats and button config all read
		/// this id.
		/// </summary>
		private static int s_target_activity = -1;
		//show at the moment user enter activity page
		public static int CurrentActivityID
		{
			get { return s_target_activity; }
			set { s_target_activity = value; }
		}
		
		/// <summary>
		/// Resolved on every read, so it is null until the list holding the current id has been
		/// filled.
		/// </summary>
		public static IActivityDetail CurrentActivityDetail
		{
			get { return CActivityManager.GetInstance().GetActivityDetail(CurrentActivityID); }
		}
		
		public bool IsNeedRefreshAll
		{
			get { return m_IsNeedRefreshAll; }
			// Setting true also makes the current activity reload its local data, if it has a
			// detail. Setting false only stores the flag.
			set
			{
				m_IsNeedRefreshAll = value;
				if (m_IsNeedRefreshAll)
				{
					IActivityDetail detail = GetActivityDetail(CurrentActivityID);
					if (detail != null)
					{
						detail.FreshLocalData();
					}
				}
			}
		}
		
		private static bool s_has_activity_bill_show_over = false;
		public static bool HasActivityBillShowOver
		{
			get { return s_has_activity_bill_show_over; }
			set { s_has_activity_bill_show_over = value; }
		}
		
        //param: 活动商城的数据更新，需要显示上一次刷新间隔期间的条目选择
		private static bool s_NeedActiveLastSelection = false;
        public static bool NeedActiveLastSelection
		{
			get { return s_NeedActiveLastSelection; }
			set { s_NeedActiveLastSelection = value; }
		}
		//指示当前的活动列表信息是否发生变化，如果是，主菜单上活动按钮状态会变化
		public static bool IsActivityListChanged { get; set; }
		
		private static CActivityManager s_intance = null;
		public static CActivityManager GetInstance()
		{
			if (s_intance == null)
				s_intance = new CActivityManager();
			return s_intance;
		}
		
		/// <summary>
		/// 获得活动条目
		/// </summary>
		/// <param name="activity_id"></param>
		/// <returns></returns>
		public IActivityDetail GetActivityDetail(int activity_id)
		{
			// Guards the main list only. The constructor always creates both lists, so the
			// independent list below is used without a check.
			if (m_activity_detail_list == null)
                return null;

            // A display type 2 entry is the same object in both lists, so a hit here or in the
            // fallback gives the same detail.
            IActivityDetail detail = m_activity_detail_list.Find((curItem) =>
            {
                return curItem.ActivityID == activity_id;
            });

            // Only reached for ids missing from the main list, such as display type 1 or on-demand
            // entries.
            if (detail == null)
            {
                detail = m_independent_activity_list.Find((curItem) =>
                    {
                        return curItem.ActivityID == activity_id;
                    });
            }

            return detail;
		}
		
		/// <summary>
		/// 通过活动大类型和索引，找出对应的活动条目
		/// </summary>
		/// <param name="mainType"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public IActivityDetail GetActivityDetailByMainTypeAndIndex(int mainType, int index)
		{
			// Only negative indexes are rejected. The index must also be below
			// GetActiviCountByActivityType(mainType), or the list indexer throws
			// ArgumentOutOfRangeException.
			if(index<0)
			{
				return null;
			}
			IActivityDetail Detail = null; 
			List<IActivityDetail> ActivityDetailList = GetIActivityDetailListByMainType(mainType);
			Detail = ActivityDetailList[index];
			return Detail;
		}
		
		
		/// <summary>
		/// 获得活动条目
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public IActivityDetail GetActivityDetailByIndex(int index)
		{
			// Out-of-range indexes, including any index while the list is empty, give null instead
			// of throwing.
			if(index<0 || index>=this.ActivityCount)
			{
				return null;
			}
			return m_activity_detail_list[index];
		}

        /// <summary>
        /// 根据活动分类得到活动
        /// </summary>
        /// <param name="mainType"></param>
        /// <returns></returns>
		private List<IActivityDetail> GetIActivityDetailListByMainType(int mainType)
		{
			// Lookups create the bucket, so even a read-only call leaves an empty list for that
			// type in GetActivityDataDictionary.
			if(!m_ActivityDataDictionary.ContainsKey(mainType))
			{
				m_ActivityDataDictionary[mainType] = new List<IActivityDetail>();
			}
			return m_ActivityDataDictionary[mainType];
		}
		
		/// <summary>
		/// 活动的数量
		/// </summary>
		public int ActivityCount
		{
			get
			{
				if (m_activity_detail_list == null)
					return 0;

				return m_activity_detail_list.Count;
			}
		}

        private CActivityManager()
        {
            // AcceptAwardCDTime is read from the misc config key AcceptAwardCDControl. It is the
            // delay before InitAcceptFlag reopens claiming.
            CMiscHelp.ToFloat(CMiscConfig.GetInstance().GetValue("AcceptAwardCDControl"), ref this.AcceptAwardCDTime);
            this.m_AcceptAwardIng = false;
            // This runs before the lists exist, which is fine because false skips the
            // GetActivityDetail lookup in the setter.
            this.IsNeedRefreshAll = false;
            this.m_is_in_update = false;
            this.m_is_activity_list_ready = false;
            this.m_activity_detail_list = new List<IActivityDetail>();
            this.m_independent_activity_list = new List<IActivityDetail>();
            this.m_dicImage = new Dictionary<string, Texture2D>();
			this.m_ActivityDataDictionary = new Dictionary<int, List<IActivityDetail>>();
        }
		/// <summary>
		/// 获得活动图片
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public Texture2D GetImage(string filename)
		{
			// Returns only what is already cached and never loads; RequestImageLoad loads on a
			// miss.
			if (m_dicImage.ContainsKey(filename))
			{
				return m_dicImage[filename];
			}

			return null;
		}

		public void AddImage(string fileName, Texture2D m_image)
		{
			m_dicImage[fileName] = m_image;
		}
        public void RequestImageLoad(string filename, DelegateGetTexture m_deleGetTexture)
        {
            //先从缓存中读取
            Texture2D tex = null;
            // A missing key and a cached null both count as a miss, and either one triggers a load
            // from the ui/personal/activity/SAT_Activity folder.
            if (!m_dicImage.TryGetValue(filename, out tex) || null == tex)
            {
                tex = IHelp.GetResManager().CreateResource("ui/personal/activity/SAT_Activity/" + filename, false) as Texture2D;
            }

            //加入缓存池
            if (null != tex)
            {
                // Failed loads are not cached, so the next request for the same name tries the
                // load again.
                this.AddImage(filename, tex);
            }
            // The callback runs even when the load failed, and then it receives null.
            if (null != m_deleGetTexture)
            {
                m_deleGetTexture(tex);
            }
        }

		/// <summary>
		/// 活动条目字典
		/// </summary>
		public Dictionary<int, List<IActivityDetail>> GetActivityDataDictionary()
		{
			return m_ActivityDataDictionary;
		}
		
		private void AddActivityDataDictionaryValue(IActivityDetail activity_detail)
		{
			// The bucket is picked from ActivityType, so callers must set ActivityType before
			// calling this.
			if (!m_ActivityDataDictionary.ContainsKey(activity_detail.ActivityType))
			{
				m_ActivityDataDictionary[activity_detail.ActivityType] = new List<IActivityDetail>();
			}
			
			// Activities 2 and 14 go to the second slot of their bucket. For type 0 the header
			// entry holds the first slot. An empty bucket takes them at the first slot.
			if(activity_detail.ActivityID == 2 || activity_detail.ActivityID == 14)
			{
				// Example: bucket 0 holds [header] and activity 2 arrives, giving [header, 2].
				// Activity 14 then also inserts at 1, giving [header, 14, 2].
				m_ActivityDataDictionary[activity_detail.ActivityType].Insert(Math.Min(1, m_ActivityDataDictionary[activity_detail.ActivityType].Count),activity_detail);
			}
			else
			{
				m_ActivityDataDictionary[activity_detail.ActivityType].Add(activity_detail);
			}
		}
		
        /// <summary>
        /// 返回当前的活动状态
        /// </summary>
        /// <returns></returns>
		public bool IsInUpdate
		{
			get{ return m_is_in_update;}
			set{ m_is_in_update = value;}
		}
		/// <summary>
		/// 获得状态
		/// </summary>
		/// <returns></returns>
		public bool IsActivityListReady()
		{
			return m_is_activity_list_ready;
		}
		
		/// <summary>
		/// 请求活动列表
		/// </summary>
		public void RequestActivityList()
		{
			// After this clearing, lookups return null and ActivityCount is 0 until
			// FreshActivityList runs. FreshActivityList appends without clearing, so each list
			// reply needs this call before it.
			m_is_in_update = true;
			m_is_activity_list_ready = false;
			
			m_activity_detail_list.Clear();
			m_independent_activity_list.Clear();
			m_ActivityDataDictionary.Clear();
			
			// The request carries only the message id.
			CDataArray msg = new CDataArray();
			msg.Push((int)CustomClient.CLIENT_CUSTOMMSG_GET_ACTIVITY_LIST);
			msg.Flush();
		}

        public void ReceiveAnnounceCloth(CDataArray msg)
        {
            string strCloth = string.Empty;
            // A null message leaves the previous count and text in place.
            if (null == msg) return;

            // Layout: index 1 holds the count and indexes 2 to count+1 hold cloth ids. Example:
            // count 2 with ids 5 and 7 reads the texts for ShopButtonDesc_5 and ShopButtonDesc_7
            // and joins them with a comma.
            int nIndex = 0;
            this.m_AnnouceClothCount = msg.GetInt(++nIndex, 0);
            for (int i = 0; i < this.m_AnnouceClothCount; i++)
            {
                // A missing id falls back to int.MaxValue, which becomes part of the text key.
                string strKey = "ShopButtonDesc_" + msg.GetInt(++nIndex, int.MaxValue);
                strCloth += CTextHelp.GetInstance().GetText(strKey, string.Empty);
                
                if (i != (this.m_AnnouceClothCount-1))
                {
                    strCloth += ",";
                }
            }

            // The joined names fill the {0} slot of the announce_cloth_info text. A count of 0
            // fills it with an empty string.
            this.m_AnnounceClothInfo = string.Format(CTextHelp.GetInstance().GetText("announce_cloth_info", string.Empty), strCloth);
        }

        public int AnnounceClothCount()
        {
            return this.m_AnnouceClothCount;
        }
        public string AnnounceClothInfo()
        {
            return this.m_AnnounceClothInfo;
        }
		/// <summary>
		/// 返回活动列表消息
		/// </summary>
		/// <param name="msg"></param>
		public void FreshActivityList(CDataArray msg)
		{
			// Read cursor into msg. Index 1 is the record count, and each record then takes 20
			// fields in order: 6 ints, 6 start values, 6 end values and 2 strings.
			int i = 0;
			int count = msg.GetInt(++i, 0);

			//必须添加默认活动，这个是头部的默认活动，必须在第一位
			IActivityDetail detail = null;
			// The header's position argument is the current list count, which is 0 right after
			// RequestActivityList.
			detail = IActivityDetail.Create((int)enumActivity.Activity_Member, m_activity_detail_list.Count);
			if (detail != null)
			{
				detail.ActivityType = 0;//这个活动为活动界面头部的活动，放在第一类
				m_activity_detail_list.Add(detail);
				
				// ActivityType is set to 0 before this call because the call picks the bucket from
				// it.
				AddActivityDataDictionaryValue(detail);
			}
			
			for (int j = 0; j < count; j++)
			{
				int activity_id = msg.GetInt(++i, 0);			//活动类型
				int award_type = msg.GetInt(++i, 0);			//奖励方式

				int valid_start = msg.GetInt(++i, 0);			//开始时间
				int valid_end = msg.GetInt(++i, 0);				//结束时间		
				int display_type = msg.GetInt(++i, 0);			//0-没有入口，1-独立活动，2-系列活动
				int activity_type = msg.GetInt(++i, 0);			//活动类型（发给客户端）

				List<int> start_info = new List<int>();
				for (int k = 0; k < 6; k++)
				{
					start_info.Add(msg.GetInt(++i, 0));
				}

				List<int> end_info = new List<int>();
				for (int k = 0; k < 6; k++)
				{
                    end_info.Add(msg.GetInt(++i, 0));
				}
                string activity_name = msg.GetWideStr(++i);			//名字
                string activity_desc = msg.GetWideStr(++i);			//描述
                // Award type 0 and 2 are dropped and 3 is kept. Any other type is kept only when
                // valid_start is 1 and valid_end is 0. Skipping here keeps the cursor aligned
                // because all 20 fields of the record were already read.
                switch (award_type) 
				{
                    case 0:
                        continue;
                    case 2:
                        continue;
                    case 3:
                        break;
                    default:
                        if (0x01 != valid_start || 0 != valid_end)
                            continue;
                        break;
				}
				
				// Display type 0 goes into the main list and buckets but not the independent list.
				// Display types other than 0, 1 and 2 are read and then ignored.
				if (display_type == 0)
				{
					//不显示
					detail = IActivityDetail.Create(activity_id, start_info, end_info);
					if (detail != null)
					{
						detail.ActivityName = activity_name;
						detail.ActivityDescription = activity_desc;
						detail.ActivityType = activity_type;
                        
                        m_activity_detail_list.Add(detail);
						
						AddActivityDataDictionaryValue(detail);
					}
				}
				else if (display_type == 1)
				{						
					//独立活动
					detail = IActivityDetail.Create(activity_id, start_info, end_info);
					// Type 1 entries get no name or description and stay out of the main list and
					// buckets, so only the independent-list fallback finds them.
					if (detail != null)
					{
						detail.ActivityType = activity_type;
						m_independent_activity_list.Add(detail);
					}
				}
				else if (display_type == 2)
				{
					//系列活动（显示到列表中）
					detail = IActivityDetail.Create(activity_id, start_info, end_info);
					// Type 2 entries go into the main list, the buckets and the independent list.
					if (detail != null)
					{
						detail.ActivityName = activity_name;
						detail.ActivityDescription = activity_desc;
						detail.ActivityType = activity_type;
						if (activity_id == 2 || activity_id == 14)	// 官网有惊喜，VIP每日专享放在第二个位置
						{
							// Position 1 is just after the header at index 0. If ids 2 and 14 both
							// arrive, the later one ends up first.
							m_activity_detail_list.Insert(1, detail);
						}
						else
						{
							m_activity_detail_list.Add(detail);
						}
						AddActivityDataDictionaryValue(detail);
						// Because the entry is also here, RequestIndependentActivityDetail finds
						// it and does not create a second entry.
						m_independent_activity_list.Add(detail);
					}
				}
			}
			
			//已经添加了默认活动，需要一个空白的地方来占用，方正列表底部出现
			//不要随便改动，这种添加废话，只是让界面多一个空位，实际上可以直接显示空
			
			
			detail = IActivityDetail.Create(-1, m_activity_detail_list.Count);
			if (detail != null)
			{
                m_activity_detail_list.Add(detail);
                // ActivityType is set after the main-list add but before the bucket add, which is
                // the step that reads it. The placeholder ends up last in bucket 0.
                detail.ActivityType = 0;
				AddActivityDataDictionaryValue(detail);
			}
			
			// Both flags are raised only after every entry has been added.
			IsActivityListChanged = true;
			m_is_activity_list_ready = true;
		}

        //独立活动获取详细信息(页面底部的活动)
        public void RequestIndependentActivityDetail()
        {
            this.RequestIndependentActivityDetail(CurrentActivityID);
        }

		//独立活动获取详细信息(页面底部的活动)
		public void RequestIndependentActivityDetail(int activity_id)
		{  
			// Only the independent list is searched. A missing id gets a new detail with position
			// -1, so the reply handled by FreshActivityDetail has a target.
			IActivityDetail detail = m_independent_activity_list.Find((curItem) =>
			{
				return curItem.ActivityID == activity_id;
			});

			if (detail == null)
			{
				detail = IActivityDetail.Create(activity_id, -1);
				if (detail != null)
				{
					m_independent_activity_list.Add(detail);
				}
			}

			// The request is sent even when no detail could be created.
			RequestActivityDetail(activity_id);
		}

        //实际的获取独立活动详细信息的请求发送
		public void RequestActivityDetail(int activity_id)
		{
			// Message: the message id, then the activity id.
			CDataArray msg = new CDataArray();
			msg.Push((int)CustomClient.CLIENT_CUSTOMMSG_GET_ACTIVITY_DATA);
			msg.Push(activity_id);
			msg.Flush();
		}
		
		//活动礼包专用
		public void RequestActivityGiftInfo( int activityId,string giftKey )
		{
			// Uses the same message id as RequestActivityDetail, with the gift key appended after
			// the activity id.
			CDataArray msg = new CDataArray();
			msg.Push( (int)CustomClient.CLIENT_CUSTOMMSG_GET_ACTIVITY_DATA );
			msg.Push( activityId );
			
			msg.Push( giftKey );
			msg.Flush();
		}

		/// <summary>
		/// 更新活动详细信息
		/// </summary>
		/// <param name="msg"></param>
		public void FreshActivityDetail(CDataArray msg)
		{
			// Index 1 carries the activity id. Ids with no detail in either list are ignored and
			// the reply is dropped.
			int activity_id = msg.GetInt(1, -1);
			IActivityDetail detail = GetActivityDetail(activity_id);
			if (detail != null)
			{
				// The detail reads the rest of the message itself.
				detail.OnFreshData(msg);
			}
		}

        //用做领取奖励
        public void AcceptAward()
        {
            // A claim always goes out for CurrentActivityID, and only when that id's config is
            // valid and no claim is pending.
            if (!CActivityConfig.GetInstance().IsValid(CActivityManager.CurrentActivityID))
                return;
            if (m_AcceptAwardIng)
                return;

            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD);
            msg.Push(CActivityManager.CurrentActivityID);
            msg.Flush();

            // InitAcceptFlag is queued to clear the flag after AcceptAwardCDTime, so a result that
            // never arrives cannot block claims past that delay.
            m_AcceptAwardIng = true;
            IHelp.GetEventManager().StopEvent(InitAcceptFlag);
            IHelp.GetEventManager().PushOnce(AcceptAwardCDTime, InitAcceptFlag);
        }

        //用做领取奖励
        public void AcceptAward(int extMsg)
        {
            if (!CActivityConfig.GetInstance().IsValid(CActivityManager.CurrentActivityID))
                return;
            if (m_AcceptAwardIng)
                return;

            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD);
            msg.Push(CActivityManager.CurrentActivityID);

            // Same as the parameterless claim, with one int appended after the activity id.
            msg.Push(extMsg);
            msg.Flush();

            m_AcceptAwardIng = true;
            IHelp.GetEventManager().StopEvent(InitAcceptFlag);
            IHelp.GetEventManager().PushOnce(AcceptAwardCDTime, InitAcceptFlag);
        }

        //用做领取奖励
        public void AcceptAward(float extMsg)
        {
            if (!CActivityConfig.GetInstance().IsValid(CActivityManager.CurrentActivityID))
                return;
            if (m_AcceptAwardIng)
                return;

            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD);
            msg.Push(CActivityManager.CurrentActivityID);

            // Same as the parameterless claim, with one float appended after the activity id.
            msg.Push(extMsg);
            msg.Flush();

            m_AcceptAwardIng = true;
            IHelp.GetEventManager().StopEvent(InitAcceptFlag);
            IHelp.GetEventManager().PushOnce(AcceptAwardCDTime, InitAcceptFlag);
        }

        //领取奖励，首充的领取方式
        public void AcceptAward(string extMsg)
        {
            if (!CActivityConfig.GetInstance().IsValid(CActivityManager.CurrentActivityID))
                return;
            if (m_AcceptAwardIng)
                return;

            CDataArray msg = new CDataArray();
            msg.Push((int)CustomClient.CLIENT_CUSTOMMSG_RECEIVE_ACTIVITY_AWARD);
            msg.Push(CActivityManager.CurrentActivityID);

            // Same as the parameterless claim, with one string appended after the activity id.
            msg.Push(extMsg);
            msg.Flush();

            m_AcceptAwardIng = true;
            IHelp.GetEventManager().StopEvent(InitAcceptFlag);
            IHelp.GetEventManager().PushOnce(AcceptAwardCDTime, InitAcceptFlag);
        }

       /// <summary>
       /// The parameters are unused; the method only reopens claiming.
       /// </summary>
       private void InitAcceptFlag(bool firstCall, float fTimeDelta, int userData)
       {
            m_AcceptAwardIng = false;
       }

		/// <summary>
		/// 领取奖励结果
		/// </summary>
		/// <param name="msg"></param>
		public void AcceptAwardResult(CDataArray msg)
		{
			// Layout: index 1 is the activity id, index 2 the result (1 means success) and index 3
			// the new award state.
			int activity_id = msg.GetInt(1, -1);
			
			if (CActivityConfig.GetInstance().IsValid(activity_id))
			{
				//首充有效
				if (activity_id != 1)
				{
					// Activity 1 is never refreshed here, and a result other than 1 leaves the
					// detail unchanged.
					bool result = (msg.GetInt(2, 0) == 1 ? true : false);

					if (result)
					{
						IActivityDetail detail = GetActivityDetail(activity_id);
						if (detail != null)
						{
                            // Cumulative recharge sends its state as a float at index 3. Every
                            // other activity sends an int there.
                            if (activity_id == (int)enumActivity.Activity_ComulRecharge)
                            {
                                //cumulativeMonthCost
                                float accumulateValue = msg.GetFloat(3, 0);
                                detail.FreshAwardState(accumulateValue);
                            }
                            else
                            {
							    int state = msg.GetInt(3, 0);
							    detail.FreshAwardState(state);
                            }
                            detail.IsNewUpdate = detail.IsDataReady = true;
						}
					}
				}
			}

			// Cleared for every result, including invalid ids and failures, so a reply of any kind
			// reopens claiming.
			m_AcceptAwardIng = false;
		}
		
		public string GetCommonDescAndTimeRange(int activityID, List<int> startInfo, List<int> endInfo)
		{
			StringBuilder sb = new StringBuilder();
			// Gives the description line, a newline, then the time range, which may be empty.
			sb.Append(GetCommonDescText(activityID));
			sb.Append("\n");
			sb.Append(GetCommonTimeRange(startInfo,endInfo));
			return sb.ToString();
		}
		
		public string GetCommonDescText(int activityID)
		{
            // The id must have a loaded detail. If the lookup returns null, the next line throws
            // NullReferenceException.
            IActivityDetail detail = GetActivityDetail(activityID);
			return detail.ActivityDescription;
		}
		
		//获取活动时间范围，没有配置时间格式则返回空串
		public string GetCommonTimeRange(List<int> startInfo, List<int> endInfo)
		{

            if (startInfo == null || endInfo == null)
                return "";

            // The formats come from CurrentActivityID's config, not from the activity the lists
            // belong to. time_format uses three values per side: {0}-{2} for start and {3}-{5} for
            // end.
            string result = CActivityConfig.GetInstance().GetString(CActivityManager.CurrentActivityID, "time_format", "");
            if (!string.IsNullOrEmpty(result))
                return string.Format(result, startInfo[0], startInfo[1], startInfo[2], endInfo[0], endInfo[1], endInfo[2]);

            // time_format_6 uses all six values: {0}-{5} for start and {6}-{11} for end. Each list
            // must then hold at least six values, as FreshActivityList provides. With neither
            // format configured, the range is empty.
            result = CActivityConfig.GetInstance().GetString(CActivityManager.CurrentActivityID, "time_format_6", "");
            if (!string.IsNullOrEmpty(result))
                return string.Format(result, startInfo[0], startInfo[1],startInfo[2], startInfo[3], startInfo[4],startInfo[5]
                                          ,endInfo[0], endInfo[1], endInfo[2],endInfo[3], endInfo[4],endInfo[5]);
			return "";
		}
		
		public bool SetButtonState(enumAwardState state, UILabel desc, UISprite image, Transform btnRoot)
		{
			// Returns false when nothing was applied, either because the state is Invalid or
			// because the config sets "hide_button".
			if (enumAwardState.Invalid == state)
			{
				return false;
			}
			
			if(CActivityConfig.GetInstance().GetInt(CActivityManager.CurrentActivityID, "hide_button", 0) != 0)
			    return false;
			
			// Any state other than the three below returns true without changing the controls.
			switch (state)
			{
				case enumAwardState.Accepted:
					// Each text falls back to its own key name when the config has no entry for
					// the current activity.
					desc.text = CActivityConfig.GetInstance().GetString(CActivityManager.CurrentActivityID, "button_text_aceepted", "button_text_aceepted");
			        _SetButtonDescStyle("gray", desc);
					image.spriteName = "anniu15";
					_EnableButtonClick(btnRoot, false);
					break;
				case enumAwardState.EnableAccept:
			        desc.text = CActivityConfig.GetInstance().GetString(CActivityManager.CurrentActivityID, "button_text_enable", "button_text_enable");
	                _SetButtonDescStyle("yellow",desc);
	                image.spriteName = "anniu13";
	                _EnableButtonClick(btnRoot, true);
					break;
				case enumAwardState.DisableAccept:
			        desc.text = CActivityConfig.GetInstance().GetString(CActivityManager.CurrentActivityID, "button_text_disable", "button_text_disable");
			        _SetButtonDescStyle("gray", desc);
					image.spriteName = "anniu14";
				    // The button stays clickable only when enable_button_achieve_condition is
				    // non-zero. For example, 1 enables it, while 0 or a missing key disables it.
				    _EnableButtonClick(btnRoot, (0 == CActivityConfig.GetInstance().GetInt(CActivityManager.CurrentActivityID, "enable_button_achieve_condition", 0)) ? false : true);
					break;
			}

			return true;
		}

        private void _SetButtonDescStyle(string type, UILabel label)
        {
             // All four styles share the shadow offset, the outline inside effect and the white
             // base color; only the shadow and outline colors differ. An unknown type leaves the
             // label as it is.
             switch (type) 
            {
                case "yellow":
                    label.effectStyle = UILabel.Effect.Shadow;
                    label.effectDistance = new Vector2(0,2.2f);
                    label.effectColor = new Color(0.7411765f,0.23529412f,0f);
                    label.insideEffectStyle = UILabel.InsideEffect.Outline;
                    label.insideEffectColor = new Color(1f,235/255f,150/255f);
                    label.color = Color.white;//原始字体颜色通过uilabel的color来设置
                    break;
                case "green":
                    label.effectStyle = UILabel.Effect.Shadow;
                    label.effectDistance = new Vector2(0,2.2f);
                    label.effectColor = new Color(0,0.34509805f,0);
                    label.insideEffectStyle = UILabel.InsideEffect.Outline;
                    label.insideEffectColor = new Color(218/255f,1f,159/255f);
                    label.color = Color.white;//原始字体颜色通过uilabel的color来设置
                    break;
                case "purple":
                    label.effectStyle = UILabel.Effect.Shadow;
                    label.effectDistance = new Vector2(0,2.2f);
                    label.effectColor = new Color(0,0.14509805f,0.34509805f);
                    label.insideEffectStyle = UILabel.InsideEffect.Outline;
                    label.insideEffectColor = new Color(165/255f,233/255f,1f);
                    label.color = Color.white;//原始字体颜色通过uilabel的color来设置
                    break;
                case "gray":
                    label.effectStyle = UILabel.Effect.Shadow;
                    label.effectDistance = new Vector2(0,2.2f);
                    label.effectColor = new Color(60/255f,60/255f,60/255f);//要暗的颜色
                    label.insideEffectStyle = UILabel.InsideEffect.Outline;
                    label.insideEffectColor = new Color(161/255f,146/255f,167/255f);//要亮的颜色
                    label.color = Color.white;//原始字体颜色通过uilabel的color来设置
                    break;
            }
        }
		
		private void _EnableButtonClick(Transform btnRoot, bool isEnable)
		{
			if(null == btnRoot)
			{
				return;
			}
			
			// Only colliders on the root object itself are toggled, not colliders on its children.
			BoxCollider[] boxColliders = btnRoot.GetComponents<BoxCollider>();
			for(int i = 0, length = boxColliders.Length; i < length; ++i)
			{
				boxColliders[i].enabled = isEnable;
			}
		}
		
		public CAwardList GetGiftArray(string gift_name)
		{
			// Delegates to CGiftCfg, which returns the list for the main role's sex, or null for
			// an unknown name.
			return CGiftCfg.GetInstance().GetGiftArray(gift_name);
		}
		
		public int GetActiviCountByActivityType(int nActivityType)
		{
			// Counting creates an empty bucket for an unseen type, and that bucket then shows in
			// GetActivityDataDictionary.
			List<IActivityDetail> ActivityDetailList = GetIActivityDetailListByMainType(nActivityType);
			
			return ActivityDetailList.Count;
		}
	}
}
