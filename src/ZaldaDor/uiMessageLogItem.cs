/*
 * A recycled list row for the couple-wall message log. DMListViewItem calls SetIndex whenever the
 * row is bound to a new index; the row then copies that entry from CoupleWallManager's message-log
 * list and redraws itself in FreshUI. The entry's process value (0 to 3) decides which of these
 * are visible: the new and read marks, the check button, the refuse mark, the success mark and the
 * second-user block. For process 2 the second user shown is the main role. Update retries the
 * avatar loads until CMiscHelp.GetCustomUserPhoto reports success.
 */
namespace ZaldaDor {
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiMessageLogItem : MonoBehaviour
{
	private Transform newSign;

	private Transform alreadyRead;

	private UILabel m_user1Level;

	private UITexture m_photo1;

	private UILabel m_user1Name;

	private UISprite m_user1Vip;

	private UILabel m_context;

	/// <summary>
	/// Starts as an empty unit so Update has data to read before the first SetIndex.
	/// </summary>
	private MessageLogInfoUnit m_dataUnit = new MessageLogInfoUnit();

	/// <summary>
	/// Becomes true once GetCustomUserPhoto returns true for the current data; Update keeps
	/// retrying while it is false.
	/// </summary>
	private bool isPhoto1Done;

	/// <summary>
	/// Original photo scale, captured once in OnPageInit and passed with every photo request for
	/// this slot.
	/// </summary>
	private Vector3 m_org_photo1_size;

	private UILabel m_user2Level;

	private UILabel m_user2Name;

	private UITexture m_phtot2;

	private UISprite m_user2Vip;

	private bool isPhoto2Done;

	private Vector3 m_org_photo2_size;

	private Transform m_checkBtnTrans;

	private Transform m_refuseBtnTrans;

	private Transform m_successTrans;

	private Transform m_user2RootTrans;

	private Transform m_voiceRootTrans;

	/// <summary>
	/// Must run before the row is used: it caches widgets, records both photo scales before any
	/// load and hooks SetIndex into the list item's indexChanged.
	/// </summary>
	public void OnPageInit()
	{
		this.newSign = CMiscHelp.GetChildComponent<Transform>(base.transform, "root 1/new");
		this.alreadyRead = CMiscHelp.GetChildComponent<Transform>(base.transform, "root 1/read");
		this.m_user1Level = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root 1/name1/LV");
		this.m_photo1 = CMiscHelp.GetChildComponent<UITexture>(base.transform, "root 1/name1/photo");
		this.m_user1Name = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root 1/name1/userName");
		this.m_user1Vip = CMiscHelp.GetChildComponent<UISprite>(base.transform, "root 1/name1/vip");
		this.m_org_photo1_size = this.m_photo1.transform.localScale;
		this.m_voiceRootTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "root 1/yuyinButton");
		this.m_checkBtnTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "root 1/btn2");
		this.m_refuseBtnTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "root 1/btn3");
		this.m_successTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "root 1/success");
		this.m_user2RootTrans = CMiscHelp.GetChildComponent<Transform>(base.transform, "root 1/name2");
		this.m_user2Level = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root 1/name2/LV");
		this.m_user2Name = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root 1/name2/userName");
		this.m_user2Vip = CMiscHelp.GetChildComponent<UISprite>(base.transform, "root 1/name2/vip");
		this.m_phtot2 = CMiscHelp.GetChildComponent<UITexture>(base.transform, "root 1/name2/photo");
		this.m_org_photo2_size = this.m_phtot2.transform.localScale;
		this.m_context = CMiscHelp.GetChildComponent<UILabel>(base.transform, "root 1/name1/context");
		base.transform.GetComponent<DMListViewItem>().indexChanged = new global::System.Action<int>(this.SetIndex);
	}

	private void SetIndex(int index)
	{
		// Each rebind replaces the whole unit. Rows are recycled, so FreshUI must set every widget
		// that depends on the data.
		this.m_dataUnit = (MessageLogInfoUnit)CoupleWallManager.GetInstance().GetMessageLogDataList().GetValue(index);
		this.FreshUI();
	}

	private void Update()
	{
		if (!this.isPhoto1Done)
		{
			// A failed request is retried on the next frame; the flag also stops a loaded photo
			// from being requested again.
			this.isPhoto1Done = CMiscHelp.GetCustomUserPhoto(this.m_photo1, this.m_dataUnit.userID, this.m_dataUnit.photoID, this.m_dataUnit.sexID, this.m_org_photo1_size);
		}
		// The second photo belongs to the main role and is only loaded while process is 2.
		if (this.m_dataUnit.process == 2 && !this.isPhoto2Done)
		{
			this.isPhoto2Done = CMiscHelp.GetCustomUserPhoto(this.m_phtot2, IHelp.GetMainRole().GetUserId(), IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0L), IHelp.GetMainRole().GetSex(), this.m_org_photo2_size);
		}
	}

	private void FreshUI()
	{
		this.m_user1Level.text = CTextHelp.GetInstance().GetText("level_text", "Lv.") + this.m_dataUnit.userLevel.ToString();
		this.m_user1Name.text = this.m_dataUnit.userName;
		CVipManager.SetVipLevel(this.m_user1Vip, this.m_dataUnit.vipLevel);
		// Reassigning the flag here restarts polling whenever the row is rebound to another user.
		this.isPhoto1Done = CMiscHelp.GetCustomUserPhoto(this.m_photo1, this.m_dataUnit.userID, this.m_dataUnit.photoID, this.m_dataUnit.sexID, this.m_org_photo1_size);
		if (this.m_dataUnit.voice_url == "")
		{
			CMiscHelp.SetActive(this.m_context, true);
			CMiscHelp.SetActive(this.m_voiceRootTrans, false);
		}
		else
		{
			CMiscHelp.SetActive(this.m_context, false);
			CMiscHelp.SetActive(this.m_voiceRootTrans, true);
		}
		// This branch runs after the text/voice toggle. A value outside 0 to 3 changes none of
		// these widgets, so the row keeps what it showed for its previous entry.
		if (this.m_dataUnit.process == 0)
		{
			CMiscHelp.SetActive(this.newSign, true);
			CMiscHelp.SetActive(this.alreadyRead, false);
			CMiscHelp.SetActive(this.m_checkBtnTrans, true);
			CMiscHelp.SetActive(this.m_refuseBtnTrans, false);
			CMiscHelp.SetActive(this.m_successTrans, false);
			CMiscHelp.SetActive(this.m_user2RootTrans, false);
		}
		else
		{
			if (this.m_dataUnit.process == 1)
			{
				CMiscHelp.SetActive(this.newSign, false);
				CMiscHelp.SetActive(this.alreadyRead, true);
				CMiscHelp.SetActive(this.m_checkBtnTrans, true);
				CMiscHelp.SetActive(this.m_refuseBtnTrans, false);
				CMiscHelp.SetActive(this.m_successTrans, false);
				CMiscHelp.SetActive(this.m_user2RootTrans, false);
			}
			else
			{
				// Accepted state: the second block is filled from the main role's network
				// properties (level, name with "???" as fallback, VIP, photo). The text label is
				// hidden even for a text entry.
				if (this.m_dataUnit.process == 2)
				{
					CMiscHelp.SetActive(this.newSign, false);
					CMiscHelp.SetActive(this.alreadyRead, true);
					CMiscHelp.SetActive(this.m_checkBtnTrans, false);
					CMiscHelp.SetActive(this.m_refuseBtnTrans, false);
					CMiscHelp.SetActive(this.m_successTrans, true);
					CMiscHelp.SetActive(this.m_user2RootTrans, true);
					this.m_user2Level.text = CTextHelp.GetInstance().GetText("level_text", "Lv.") + IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0).ToString();
					this.m_user2Name.text = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "???");
					CVipManager.SetVipLevel(this.m_user2Vip, IHelp.GetMainRole().GetNetProperty().GetInt("Vip", 0));
					this.isPhoto2Done = CMiscHelp.GetCustomUserPhoto(this.m_phtot2, IHelp.GetMainRole().GetUserId(), IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0L), IHelp.GetMainRole().GetSex(), this.m_org_photo2_size);
					CMiscHelp.SetActive(this.m_context, false);
				}
				else
				{
					if (this.m_dataUnit.process == 3)
					{
						CMiscHelp.SetActive(this.newSign, false);
						CMiscHelp.SetActive(this.alreadyRead, true);
						CMiscHelp.SetActive(this.m_checkBtnTrans, false);
						CMiscHelp.SetActive(this.m_refuseBtnTrans, true);
						CMiscHelp.SetActive(this.m_successTrans, false);
						CMiscHelp.SetActive(this.m_user2RootTrans, false);
					}
				}
			}
		}
	}

	private void OnClickCheckBtn()
	{
		// Set before ShowUI so the express detail page can read this entry when it opens.
		CoupleWallManager.GetInstance().CurCheckedMessageLogDetail = this.m_dataUnit;
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SeeCoupleWallExpressDetail);
	}

	private void OnClickPhoto(GameObject go)
	{
		// The user's own entry opens the main role's card page and sends OnClkMyCard to the UI
		// camera object. DontRequireReceiver keeps the send from erroring when no component
		// handles it.
		if (this.m_dataUnit.userID == IHelp.GetMainRole().GetUserId())
		{
			logicCardManager.GetInstance().SetTarget(this.m_dataUnit.userID);
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
			Camera uiCamera = IHelp.GetUICamera();
			GameObject cameraObject = uiCamera.gameObject;
			cameraObject.SendMessage("OnClkMyCard", cameraObject, SendMessageOptions.DontRequireReceiver);
			CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_CoupleWall;
		}
		else
		{
			// Other users get the couple-wall context menu, with user ID then user name pushed as
			// its arguments. Both branches set the couple wall as the return page.
			CDataArray menuArgs = new CDataArray();
			menuArgs.Push(this.m_dataUnit.userID);
			menuArgs.Push(this.m_dataUnit.userName);
			CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_COUPLEWALL, MenuLevel.Menu_List_First, menuArgs);
			CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_CoupleWall;
		}
	}

	private void OnClickMyPhoto()
	{
		// Same card path as the own-entry branch of OnClickPhoto, but always for the main role.
		logicCardManager.GetInstance().SetTarget(IHelp.GetMainRole().GetUserId());
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
		Camera uiCamera = IHelp.GetUICamera();
		GameObject cameraObject = uiCamera.gameObject;
		cameraObject.SendMessage("OnClkMyCard", cameraObject, SendMessageOptions.DontRequireReceiver);
		CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_CoupleWall;
	}
}
}
