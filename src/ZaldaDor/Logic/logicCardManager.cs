/*
 * Singleton that caches one CUserCardParams per user ID and tracks the card currently viewed (its
 * target user) along with edit and changed flags. It sends the card and card room-info requests
 * and holds the room details for the card as properties. It also sets up the shared
 * CChangeNameInfo for renaming the player: ChangeNameInitializer fills in cost, card and
 * callbacks, RequestChangeName sends the new name, and ResponseChangeName handles the reply.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
	public class logicCardManager
	{
        private bool    m_bMyself;
		private Int64	m_UserID;
		private bool	m_Changed;
		private bool	m_bIsInEdit;
        private Dictionary<Int64, CUserCardParams> m_CardArray;

        public bool isNeedChangeName;
        public bool NeedFreshIsLover;
        public string newName;

		private static logicCardManager s_Instance;
		public static logicCardManager GetInstance()
		{
			if(s_Instance != null)
			{
				return s_Instance;
			}
			else
			{
				s_Instance = new logicCardManager();
				return s_Instance;
			}
		}

        /// <summary>
        /// Get-or-create: a later call with the same userID returns the same instance.
        /// GetUserCardInfo, by contrast, returns null for an unknown user.
        /// </summary>
        public CUserCardParams AllocUserCard(Int64 userID)
        {
            CUserCardParams curUser = null;
            if (m_CardArray.TryGetValue(userID, out curUser))
            {
                return curUser;
            }
            
            curUser = new CUserCardParams();
            m_CardArray[userID] = curUser;
            return curUser;
        }

        public CUserCardParams GetUserCardInfo(Int64 userID)
        {
            CUserCardParams curUser = null;
            m_CardArray.TryGetValue(userID, out curUser);
            return curUser;
        }

		private logicCardManager()
		{
			m_Changed = false;
			m_bMyself = true;
			m_bIsInEdit = false;
			m_UserID = 0;
            m_CardArray = new Dictionary<Int64, CUserCardParams>();
		}

		public void BeginEdit()
		{
			m_bIsInEdit = true;
		}

		public void EndEdit()
		{
			m_bIsInEdit = false;
		}

		public bool IsInEdit()
		{
			return m_bIsInEdit;
		}

		public void SetChanged(bool bChanged)
		{
			m_Changed = bChanged;
		}

		public bool IfChanged()
		{
			return m_Changed;
		}

        public void SetTarget(Int64 userID)
		{
			m_UserID = userID;
			// The "is myself" flag is worked out once here against the main role's ID.
			m_bMyself = (userID == IHelp.GetMainRole().GetUserId());
		}

        public Int64 GetTargetUserID()
		{
			return m_UserID;
		}

		public bool IfTargetMySelf()
		{
			return m_bMyself;
		}

        public void RequestCardInfo(Int64 targetUserID, bool needRoomInfo)
        {
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CustomClient_Request_User_Card);
            data.Push(targetUserID);
            // The message holds the request code followed by the target user ID.
            data.Flush();
            // Room info is fetched only when asked for and the target is not the main role.
            if (needRoomInfo && targetUserID != IHelp.GetMainRole().GetUserId())
            {//查看自己的信息不用获取房间信息 
                RequestCardRoomInfo(targetUserID);
            }
        }

        public void RequestCardRoomInfo(Int64 targetUserID)
        {
            CDataArray data = new CDataArray();
            data.Push((int)CustomClient.CustomClient_Request_User_Card_RoomInfo);
            data.Push(targetUserID);
            data.Flush();
        }

        /// <summary>
        /// 房间信息主持人
        /// </summary>
        public Int64 RoomInfoHost { get; set; }

        /// <summary>
        /// 房间信息房间Id
        /// </summary>
        public int RoomID { get; set; }

        /// <summary>
        /// 房间信息房间类型
        /// </summary>
        public int RoomType { get; set; }

        /// <summary>
        /// 是否需要输入密码
        /// </summary>
        public bool NeedPassword { get; set; }

        /// <summary>
        /// 房间主类型
        /// </summary>
        public int MainRoomType { get; set; }

        /// <summary>
        /// 名片房间信息是否改变
        /// </summary>
        public bool IsCardRoomInfoChanged { get; set; }

        #region change name module
        public CChangeNameInfo ChangeNameInitializer
        {
            get
            {
                // Each read refills and returns the container shared through CChangeNameManager
                // without calling Clear. Fields not set here, such as GoldCount, Sex,
                // MaxRetryTimes, RequestedTimes and CancelCallback, keep their earlier values.
                CChangeNameInfo changeNameInfo = CChangeNameManager.GetInstance().InformationContainer;
                changeNameInfo.OperationType = enumChangeNameModule.PlayerName;

                changeNameInfo.CurrentName = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
                // The cost comes from config with a default of 499. CardID is also set, so FeeType
                // reports ITEM.
                changeNameInfo.DiamondCount = CMiscConfig.GetInstance().GetInt("ChangeName_Cost_Player", 499);
                changeNameInfo.CardID = enumItemID.Change_name_card;
                changeNameInfo.IsRandomType = true;
                changeNameInfo.IsUnique = true;
                changeNameInfo.Requestor = RequestChangeName;
                changeNameInfo.Responsor = ResponseChangeName;
                // The card ID is pushed into CustomParams (cleared of the last module's) so that
                // RequestChangeName can read it back from index 0.
                changeNameInfo.CustomParams.Clear();
                changeNameInfo.CustomParams.Push((int)changeNameInfo.CardID);

                // Compare returns 0 on an exact match. Simplified Chinese reads "changeNameMax"
                // (default "6,0") and every other language reads "changeNameMaxEN" (default
                // "14,0"), stored as the raw string.
                if (0 == string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()))
                {
                    changeNameInfo.MaxCharNum = CMiscConfig.GetInstance().GetValue("changeNameMax", "6,0");
                }
                else
                {
                    changeNameInfo.MaxCharNum = CMiscConfig.GetInstance().GetValue("changeNameMaxEN", "14,0");
                }

                return changeNameInfo;
            }
        }

		public int Islover 
		{
			get
			{
				return mIsLover;
			}
			set
			{
				mIsLover = value;
			}
		}

		/// <summary>
		/// -1 is the starting value until Islover is assigned.
		/// </summary>
		private int mIsLover = -1;

        /// <summary>
        /// The payload is the rename code, the pending name from CChangeNameManager, and the card
        /// ID that ChangeNameInitializer pushed at index 0 of CustomParams. The module type is not
        /// used.
        /// </summary>
        private void RequestChangeName(enumChangeNameModule type, CDataArray data)
        {
            CDataArray changeNamePrarms = new CDataArray();
            changeNamePrarms.Push((int)CustomClient.CustomClient_Change_Name);//cs-sc协议编号
            changeNamePrarms.Push(CChangeNameManager.GetInstance().NewName);
            changeNamePrarms.Push(data.GetInt(0, 0));
            changeNamePrarms.Flush();
        }

        private void ResponseChangeName(enumChangeNameModule type, CDataArray data)
        {
            if (null == data)
            {
                return;
            }

            // Pre-increment reads the name from slot 1 and the error code from slot 2, skipping
            // slot 0. A missing error code reads as -1.
            int index = 0;
            newName = data.GetWideStr(++index, "");
            int errno = data.GetInt(++index, -1);
            // 0 means success: the flag is set, the "change_rt_code_0" hint is shown, and DoCancel
            // is sent to Wnd_ChangeName under the UI camera. DontRequireReceiver avoids an error
            // if nothing handles that message.
            if (0 == errno)
            {
                isNeedChangeName = true;
                CMiscHelp.ShowMessageHint("change_rt_code_" + errno, true);
                UnityEngine.Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
                UnityEngine.Transform trans = null == uiCamera ? null : uiCamera.transform.Find("Wnd_ChangeName");
                if (null != trans)
                {
                    trans.SendMessage("DoCancel", UnityEngine.SendMessageOptions.DontRequireReceiver);
                }
            }
            else 
            {
                // The hint key carries the error code, so errno 3 shows "change_rt_code_3".
                CMiscHelp.ShowMessageHint("change_rt_code_" + errno, true);
            }
        }
        #endregion
    }
}
