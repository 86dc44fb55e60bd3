/*
 * Queues message-box requests and shows them one at a time through the window controller. Each
 * Push overload fills in defaults and appends a msgBoxData to the tail of m_listAll, and only the
 * head of that list is ever shown. OnTryExecuteHead opens the message-box page for a valid head
 * when no box is active. OnClkResult runs the head's callback, pops the head and clears m_bActive,
 * so the next OnTryExecuteHead can show the following entry. Disable marks queued entries invalid
 * and answers their callbacks at once, and the next OnTryExecuteHead drops an invalid head instead
 * of showing it.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

namespace ZaldaDor
{
	public class CMsgBoxControl
	{
		/// <summary>
		/// One queued request. Push overwrites every field, so the constructor's -1 time limit,
		/// empty title and button text and centered pivot stay only on an instance built outside
		/// Push.
		/// </summary>
		public class msgBoxData
		{
			public enumMsgBoxType _type;
			public string _text;
			public OnMsgBoxClkCallBack _callBack;
			public CDataArray _userData;
			public enumMsgBoxCustomKey _customSearchKey;
			/// <summary>
			/// Cleared by Disable. When an invalid entry reaches the head, OnTryExecuteHead closes
			/// it instead of showing it.
			/// </summary>
			public bool _isValid;
			public float _timeLimit;
			public string _title;
			public string _btnOKText;
			public UIWidget.Pivot _pivot;

			public msgBoxData()
			{
				_timeLimit = -1.0f;
				_title = "";
				_btnOKText = "";
				_pivot = UIWidget.Pivot.Center;
			}
		};


		#region 成员变量
		/// <summary>
		/// True from the moment OnTryExecuteHead shows the head until OnClkResult or CloseMsgBox
		/// pops it. While it is true, no further head is shown.
		/// </summary>
		private bool m_bActive;
		private LinkedList<msgBoxData> m_listAll = new LinkedList<msgBoxData>();
        /// <summary>
        /// Copied into each message when it is pushed, so SetPivot only affects messages pushed
        /// afterwards.
        /// </summary>
        private UIWidget.Pivot m_pivot = UIWidget.Pivot.Center;
		#endregion

		#region 单件
		private static CMsgBoxControl s_Instance = null;
		public static CMsgBoxControl GetInstance()
		{
			if (null != s_Instance)
			{
				return s_Instance;
			}

			s_Instance = new CMsgBoxControl();
			return s_Instance;
		}


		public UIWidget.Pivot GetPivot()
		{
			return m_pivot;
		}

		public void SetPivot(UIWidget.Pivot curPivot)
		{
			m_pivot = curPivot;
		}
		#endregion

		CMsgBoxControl()
		{
			m_bActive = false;
			m_pivot = UIWidget.Pivot.Center;
		}

		#region Public Method
		public void PushUseTextHelp(enumMsgBoxType type, string itemText, OnMsgBoxClkCallBack callBack, CDataArray userData = null)
		{
			string comText = CTextHelp.GetInstance().GetText(itemText);
			Push(type, comText, callBack, userData);
		}

		public void PushUseTextHelp(enumMsgBoxType type, string itemText, OnMsgBoxClkCallBack callBack, CDataArray userData, enumMsgBoxCustomKey customKey)
		{
			string comText = CTextHelp.GetInstance().GetText(itemText);
			Push(type, comText, callBack, userData, customKey);
		}

        public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, CDataArray userData = null)
        {
            // MsgBoxKey_Count acts as "no search key". Disable ignores it, so messages pushed
            // through this overload can't be disabled by key.
            Push(type, text, callBack, userData, enumMsgBoxCustomKey.MsgBoxKey_Count, -1f);
        }

		public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, CDataArray userData, enumMsgBoxCustomKey customKey)
		{
            Push(type, text, callBack, userData, customKey, -1f);
		}

        public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, CDataArray userData, enumMsgBoxCustomKey customKey, float fTimeLimit)
        {
            Push(type, text, callBack, userData, customKey, fTimeLimit, "");
        }

        public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, CDataArray userData, enumMsgBoxCustomKey customKey, float fTimeLimit, string title)
        {
            Push(type, text, callBack, userData, customKey, fTimeLimit, title, "");
        }

        public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, CDataArray userData, enumMsgBoxCustomKey customKey, float fTimeLimit, string title, string btnOKText)
		{

			msgBoxData msg = new msgBoxData();

			msg._type = type;
			msg._text = text;
			msg._callBack = callBack;
			msg._userData = userData;
			msg._customSearchKey = customKey;
			msg._isValid = true;
            msg._timeLimit = fTimeLimit;
			// A null or empty title is replaced by the localized default title when the message is
			// pushed, not when it is displayed.
			msg._title = string.IsNullOrEmpty(title) ? CTextHelp.GetInstance().GetText("msgbox_title_default") : title;
			msg._btnOKText = GetBtnOKText(type, btnOKText);
			msg._pivot = m_pivot;

            m_listAll.AddLast(msg);
		}

		public msgBoxData GetHead()
		{
			if (m_listAll.Count == 0)
				return null;

			return m_listAll.First.Value;
		}


		/// <summary>
		/// An explicit button text wins. Otherwise AcceptCancel is the only type that gets the
		/// accept text, and every other type, including unlisted ones, gets the confirm text.
		/// </summary>
		private string GetBtnOKText(enumMsgBoxType type, string inputBtnText)
		{
			if (!string.IsNullOrEmpty(inputBtnText))
			{
				return inputBtnText;
			}
			string textKey = "";
			switch (type)
			{
				case enumMsgBoxType.enumMsgBox_Confirm:
					textKey = "msg_button_text_confirm";
					break;
				case enumMsgBoxType.enumMsgBox_ConfirmCancel:
					textKey = "msg_button_text_confirm";
					break;
				case enumMsgBoxType.enumMsgBox_AcceptCancel:
					textKey = "msg_button_text_accept";
					break;
				default:
					textKey = "msg_button_text_confirm";
					break;
			}
			return CTextHelp.GetInstance().GetText(textKey);
		}


		/// <summary>
		/// Every queued entry with the given key is marked invalid, and its callback is called
		/// right away with defaultConfirmResult as if the user had answered. The entries stay in
		/// the queue until they reach the head.
		/// </summary>
		public void Disable(enumMsgBoxCustomKey searchKey, bool defaultConfirmResult)
		{
			if (enumMsgBoxCustomKey.MsgBoxKey_Count == searchKey)
			{
				return;
			}

			// Iterates a copy, so a callback that pushes new messages doesn't modify the list
			// being enumerated.
			foreach(msgBoxData curData in new List<msgBoxData>(m_listAll))
			{
				if(null != curData && curData._customSearchKey == searchKey)
				{
					curData._isValid = false;
					if(null != curData._callBack)
					{
						curData._callBack(defaultConfirmResult, curData._userData);
					}
				}

			}
		}

		/// <summary>
		/// Assigns the named layer to go and, recursively, to every descendant. The object is
		/// switched off during the change and switched back on only if it was active before, so
		/// inactive objects stay inactive.
		/// </summary>
		void SetLayer(GameObject go, string layerName)
		{

			bool active = false;
			if (go.activeSelf)
			{
				go.SetActive(false);
				active = true;
			}

			int realLayer = LayerMask.NameToLayer(layerName);

			Transform t = go.transform;
			go.layer = realLayer;
			if (t.childCount > 0)
			{
				for (int i = 0; i < t.childCount; i++)
				{
					SetLayer(t.GetChild(i).gameObject, layerName);
				}
			}

			if (active)
			{
				go.SetActive(true);
			}
		}

		/// <summary>
		/// Returns true when it acted on the head by showing or dropping it. Returns false when the
		/// queue is empty or a box is already on screen.
		/// </summary>
		public bool OnTryExecuteHead()
		{
			if (m_listAll.Count == 0)
				return false;

			msgBoxData head = GetHead();
			if (null == head)
			{
				return false;
			}

			if (head._isValid)
			{
				if (IsMsgBoxActive())
				{
					return false;
				}

				// 这里需要创建一个UI
				CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MessageBox);

				m_bActive = true;
			}
			else
			{
				// An invalid head is popped and the page hidden. Reaching the next entry takes
				// another call.
				CloseMsgBox();
			}

			return true;
		}

		public void CloseMsgBox()
		{
			// Removes the head without calling its callback.
			m_listAll.RemoveFirst();
			m_bActive = false;

			CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MessageBox);
		}

		public bool IsMsgBoxActive()
		{
			return m_bActive;
		}




		// 处理结果回调
		public void OnClkResult(bool bConfirmed, bool bDestroyUI)
		{
			// A click result that arrives when no box is shown is only logged.
			if (!IsMsgBoxActive() || m_listAll.Count == 0)
			{

				IHelp.GetLogManager().Log("[Error]: Can't Find MsgBox Information!");
				return;
			}


			// The callback runs before the head is removed, so GetHead inside the callback still
			// returns the message being answered.
			if (null != m_listAll.First.Value._callBack)
				m_listAll.First.Value._callBack(bConfirmed, m_listAll.First.Value._userData);

			m_listAll.RemoveFirst();

			m_bActive = false;

			// With bDestroyUI false the page stays open and only m_bActive is cleared. The next
			// OnTryExecuteHead then calls ShowUI again for the following message.
			if (bDestroyUI)
			{
				CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MessageBox);
			}

			return;
		}

		#endregion

	}
}
