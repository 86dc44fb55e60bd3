/*
 * Drives the edit page of the local player's own profile card. OnPageInit must run first: it looks
 * up every widget by hierarchy path and sets the scroll and hometown input limits, and the later
 * handlers depend on those references. OnOpen fills the widgets from the main role's card and
 * records the title and star sign as they stood at open. While the page is open, the pickers,
 * photo callbacks and inputs change widget text and shared manager state. OnClkSave and
 * IsContentChanged then compare the widgets with the card, so both need OnOpen to have run.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.IO;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;

/// <summary>
/// Every handler reads the player's own card from logicCardManager through the main role's user ID,
/// apart from the photo viewer, which uses the target user ID.
/// </summary>
public class uiCardWndEdit : MonoBehaviour
{

	// header UI
	UIInput m_InputDescription = null;
	UIInput m_InputSign = null;
	UIInput m_InputHomeTown = null;

	// verticle scrollWnd UI
	UILabel m_LabelTitle = null;
	UILabel m_LabelStarSign = null;
	UILabel m_LabelName = null;
	UILabel m_LabelCharm = null;
	UILabel m_LabelFashion = null;
	UILabel m_LabelUsrID = null;
	UILabel m_LabelLevel = null;
	UISprite m_VIPLevel = null;
	UISprite m_HeadBox = null;
	UITexture m_Head = null;
	GameObject m_GameObjCardRoot = null;
    GameObject m_GameObjSelectDevicePhoto = null;
    UISprite m_MyCurLevelProgress = null;
    UILabel m_ExperienceBar = null;
	UILabel m_GuildName = null;
	uiTitleSeletect m_WndTitleList = null;

	// status
	Transform m_StatusLocation = null;

	DMScrollWnd m_ScorollWnd = null;
	/// <summary>
	/// Holds the title picked while editing. It starts as the card's title in OnOpen and is
	/// compared against the card's title on save to decide whether to send it.
	/// </summary>
	int m_curTitleId = 0;
	
	/// <summary>
	/// Guards OnPageInit so the path lookups and input-limit setup run once per component, however
	/// many times the page is shown.
	/// </summary>
	private bool isPageInit = false;
	/// <summary>
	/// Holds the card's star sign as it was at OnOpen. Save compares this value with
	/// CConstellationManager.starIndex rather than with the label text.
	/// </summary>
	int m_OldStarSignIndex = 0;
	
	/// <summary>
	/// Must be called before OnOpen, Update or any click handler, because those all dereference the
	/// fields assigned here.
	/// </summary>
	public void OnPageInit()
	{
		if (isPageInit) return;
		isPageInit = true;
		
		m_ScorollWnd = transform.Find("panel1").GetComponent<DMScrollWnd>();
		
		m_InputDescription = transform.Find("panel1/wndRoot/info/Input_Description").GetComponent<UIInput>();
		m_InputSign = transform.Find("panel1/wndRoot/info/Input_Sign").GetComponent<UIInput>();
        m_InputHomeTown = transform.Find("panel1/wndRoot/info/Input_HomeTown").GetComponent<UIInput>();

        // verticle scrollWnd UI
        m_LabelTitle = transform.Find("panel1/wndRoot/LabelTitle").GetComponent<UILabel>();
        m_LabelStarSign = transform.Find("panel1/wndRoot/LabelStarSign").GetComponent<UILabel>();
        m_LabelName = transform.Find("panel1/wndRoot/info/label(nickname)").GetComponent<UILabel>();
        m_LabelCharm = transform.Find("panel1/wndRoot/info/label_Charm").GetComponent<UILabel>();
        m_LabelFashion = transform.Find("panel1/wndRoot/info/label_fashion").GetComponent<UILabel>();
        m_LabelUsrID = transform.Find("panel1/wndRoot/info/label（id）").GetComponent<UILabel>();
        m_LabelLevel = transform.Find("panel1/wndRoot/info/label（lv）").GetComponent<UILabel>();
        m_VIPLevel = transform.Find("panel1/wndRoot/info/SpriteVip").GetComponent<UISprite>();
        m_HeadBox = transform.Find("panel1/wndRoot/Sprite (VIP)").GetComponent<UISprite>();
        m_Head = transform.Find("panel1/wndRoot/photo_avatar").GetComponent<UITexture>();
        // The grandparent object receives the OnQuitEdit and OnChangePagePhotoEdit messages sent
        // by later handlers.
        m_GameObjCardRoot = transform.parent.parent.gameObject;
        m_GameObjSelectDevicePhoto = transform.Find("XXPanel").gameObject;
        m_MyCurLevelProgress = transform.Find("panel1/wndRoot/exp/Sprite (Exp2)").GetComponent<UISprite>();
        m_ExperienceBar = transform.Find("panel1/wndRoot/exp/label（exp）").GetComponent<UILabel>();
        m_GuildName = transform.Find("panel1/wndRoot/info/label（name）").GetComponent<UILabel>();
        // The title picker is found under the UI camera rather than under this window's own
        // hierarchy.
        m_WndTitleList = CMiscHelp.GetChildComponent<uiTitleSeletect>(CRoot.GetInstance().GetCamera().GetUICamera().transform, "TileList");

        // status
        m_StatusLocation = transform.Find("panel1/wndRoot/info/GameObject");
		
		// scrollWnd scroll type
		m_ScorollWnd.SetScrollType(DMScrollWnd.enumScrollType.enumScroll_Vertical);
        // Keeps the avatar texture's scale from the layout so every later photo load in Update can
        // pass the same scale.
        m_HeadPhotoScale = m_Head.transform.localScale;

		// 根据多语言配置，截取居住地字符
		string strLanLimit;
		// Both branches read the same config key, so a configured "homeMaxEN" value applies in
		// every language. Only the fallback differs: "6,0" for simplified Chinese and "11,0" for
		// all others.
		if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage())
			== 0)
		{
			strLanLimit = CMiscConfig.GetInstance().GetValue("homeMaxEN", "6,0");
			CMiscHelp.SetInputLimit(m_InputHomeTown, strLanLimit);
		}else
		{
			strLanLimit = CMiscConfig.GetInstance().GetValue("homeMaxEN", "11,0");
			CMiscHelp.SetInputLimit(m_InputHomeTown, strLanLimit);
		}
	}
	
	//镜像现在只需要加载自己的头像，将来账号体系建立之后会加载自己和好友的头像
    bool m_IsHeadPhotoReady = false; //主用于加载玩家头像的成功标记
    /// <summary>
    /// Filled once in OnPageInit. It stays at zero until then.
    /// </summary>
    Vector3 m_HeadPhotoScale = Vector3.zero;
	/// <summary>
	/// Runs every frame, and only when the card being viewed is the player's own. It does nothing
	/// if no card can be allocated for the main role.
	/// </summary>
	private void Update()
	{
        if(!logicCardManager.GetInstance().IfTargetMySelf())
        {
            //非自己的名片/资料
            return;
        }

        CUserCardParams usrCard = logicCardManager.GetInstance().AllocUserCard(IHelp.GetMainRole().GetUserId());
        if (null == usrCard)
            return;

        //加载玩家头像
        if (!m_IsHeadPhotoReady)
        {
            // The photo load is retried each frame until it reports success. OnOpen clears the
            // flag, so the avatar is reloaded each time the card opens.
            m_IsHeadPhotoReady = CMiscHelp.GetCustomUserPhoto(m_Head, usrCard.GetUserID()
                    , usrCard.GetLong(enumCardParams.enumCardParam_HeadPhotoID, 0L)
                    , IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0)
                    , m_HeadPhotoScale);
        }

        //改名界面返回的修改了非VIP玩家，更新VIP时改变标志
        if (logicCardManager.GetInstance().isNeedChangeName)
        {
            // The flag is cleared before the label is updated, so a finished rename is applied
            // only once. The VIP badge is then re-laid out beside the new name width.
            logicCardManager.GetInstance().isNeedChangeName = false;
            m_LabelName.text = logicCardManager.GetInstance().newName;
            int curVip = usrCard.GetInt(enumCardParams.enumCardParam_VIP, 0);
            if (0 >= curVip)
                m_VIPLevel.gameObject.SetActive(false);
            else
            {
                m_VIPLevel.gameObject.SetActive(true);
                CVipManager.SetVipLevel(m_VIPLevel, curVip);
                CMiscHelp.AdjustVipPosition(m_LabelName, m_VIPLevel.gameObject);
            }
        }

        // Each frame, any child of the head-box sprite whose world-space y is above zero is
        // hidden, and every other child is shown.
        foreach (Transform tr in m_HeadBox.transform)
        {
            if (tr.transform.position.y > 0)
            {
                CMiscHelp.SetActive(tr.gameObject, false);
            }
            else
                CMiscHelp.SetActive(tr.gameObject, true);
        }
	}
	
	// 卡片打开响应
	void OnOpen()
	{
        // Always populates from the main role's own card. Unlike Update and IsContentChanged, it
        // does not check for a null card.
        m_GameObjSelectDevicePhoto.SetActive(false);
		long userId = IHelp.GetMainRole().GetUserId();
        CUserCardParams usrCard = logicCardManager.GetInstance().AllocUserCard(userId);
		
		// 经验进度条
		Vector3 vScale = m_MyCurLevelProgress.transform.localScale;
		int curExpThisLevel = usrCard.GetInt(enumCardParams.enumCardParam_CurExp, 0);
		int totalUpLevelExp = usrCard.GetInt(enumCardParams.enumCardParam_LevelUpExp, 1);
		// Worked example: with 50 experience out of 200, the progress is 0.25 and the bar width is
		// 216 * 0.25 = 54. If the level-up total is 0, the 0.001 fallback gives 0.216, which the
		// clamp raises to the minimum width of 1.
		float prgValue = 0.001f;
		
		if (0 != totalUpLevelExp)
		{
			prgValue = (float)curExpThisLevel / totalUpLevelExp;
		}
		
		vScale.x = Mathf.Clamp(216 * prgValue,1,216);
		m_MyCurLevelProgress.transform.localScale = vScale;
		m_ExperienceBar.text = curExpThisLevel + "/" + totalUpLevelExp;
		
		// nickname
		m_LabelName.text = usrCard.GetWideStr(enumCardParams.enumCardParam_Name); 
		// When viewing their own card, the player's live network name takes precedence over the
		// name cached on the card whenever the two differ.
		if(logicCardManager.GetInstance().IfTargetMySelf())
		{
			string strCurName = IHelp.GetMainRole().GetNetProperty().GetWideStr("Name", "");
			if(0 != string.Compare(strCurName, m_LabelName.text))
			{				
				m_LabelName.text = strCurName;
			}
		}
		
		// Charms
		m_LabelCharm.text = usrCard.GetInt(enumCardParams.enumCardParam_Charm, 0).ToString();
		
		// fashion
		m_LabelFashion.text = usrCard.GetInt(enumCardParams.enumCardParam_Fashion, 0).ToString();
		
		// userid
		m_LabelUsrID.text = "ID: " + userId.ToString();
		
		// guild
		string guildName = usrCard.GetWideStr(enumCardParams.enumCardParam_GuildName);
        if (string.IsNullOrEmpty(guildName))
        {
            m_GuildName.text = CTextHelp.GetInstance().GetText("chat_contact_list_no_guild");
        }
        else
        {
            m_GuildName.text = guildName;
        }
		
		//title
		m_curTitleId = usrCard.GetInt(enumCardParams.enumCardParam_TitleID, 0);
		// Title 0 and above map to the text key "title_<id>", so 0 shows "title_0". Only negative
		// IDs show the empty-title text.
		if (0 <= m_curTitleId)
		{
			m_LabelTitle.text = CTextHelp.GetInstance().GetText("title_" + m_curTitleId.ToString());
		}
		else
		{
			m_LabelTitle.text = CTextHelp.GetInstance().GetText("title_empty_show_in_card");
		}
		
		// star sign
		int starIndex = usrCard.GetInt(enumCardParams.enumCardParam_StarSign, 0);
        // The star sign is recorded at open so that OnClkSave and IsContentChanged can tell
        // whether the picker changed it.
        m_OldStarSignIndex = starIndex;
		m_LabelStarSign.text = CTextHelp.GetInstance().GetText("starSign" + starIndex.ToString());
		
		// home
		m_InputHomeTown.label.text = usrCard.GetWideStr(enumCardParams.enumCardParam_Home);
		
		// profile sign
		m_InputSign.label.text = usrCard.GetWideStr(enumCardParams.enumCardParam_ProfileSign);
		
		// description
		m_InputDescription.label.text = usrCard.GetWideStr(enumCardParams.enumCardParam_Description);
		
		// level
		m_LabelLevel.text = usrCard.GetInt(enumCardParams.enumCardParam_Level, 0).ToString();
        // Both the head-box sprite name and its effect come from the same head-box ID lookup. The
        // effect is attached under the head-box transform with fixed position and scale vectors.
        m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(usrCard.GetInt(enumCardParams.enumCardParam_HeadBox, 0)).headBoxName;
        string effect = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(usrCard.GetInt(enumCardParams.enumCardParam_HeadBox, 0)).headBoxEffect;
        PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBox.transform, effect, new Vector3(5.61f, -3.29f, -3), new Vector3(3.9f, 3.9f, 290.5f));

		// VIP Level Display
		int curVip = usrCard.GetInt(enumCardParams.enumCardParam_VIP, 0);
        if (0 >= curVip)
            m_VIPLevel.gameObject.SetActive(false);
        else
        {
            m_VIPLevel.gameObject.SetActive(true);
            CVipManager.SetVipLevel(m_VIPLevel, curVip);
            CMiscHelp.AdjustVipPosition(m_LabelName, m_VIPLevel.gameObject);
        }


		// status
		int guide = usrCard.GetInt(enumCardParams.enumCardParam_Guide, 0);
		int memberLevel = usrCard.GetInt(enumCardParams.enumCardParam_MemberLevel, 0);
		// Status icons are built when the player is a guide, has a member level, or has qualifying
		// info. In every other case, existing status icons are removed from the name's parent.
		if (guide > 0 || memberLevel > 0 || CQualifyingManager.GetInstance().GetDestPlayerQulifyInfo(userId) != null)
		{
			string statusNames = CVipManager.GetInstance().GetStatusNames(guide, memberLevel, userId);
			string[] statuses = statusNames.Split(new char[] { '|' });
			// GetStatusNames may return an empty string, and splitting it still yields one
			// element. The length check stops an icon from being added in that case.
			if (statusNames.Length > 0)
			{
				Vector2 offset = new Vector2(m_StatusLocation.localPosition.x, m_VIPLevel.transform.localPosition.y);
				CVipManager.GetInstance().AddStatusItem(m_LabelName.transform.parent, statuses,
					true, offset);
			}
		}
		else
		{
			CVipManager.GetInstance().ClearStatusIcon(m_LabelName.transform.parent);
		}

        // Clearing the flag makes Update fetch the avatar again for this opening.
        m_IsHeadPhotoReady = false;
		CMiscHelp.SetActive(m_Head, true);
	}

	/// <summary>
	/// Sends only the fields that differ from the card, then always tells the card root to leave
	/// edit mode.
	/// </summary>
	void OnClkSave()
	{
        long userId = IHelp.GetMainRole().GetUserId();
        CUserCardParams usrCard = logicCardManager.GetInstance().AllocUserCard(userId);
		
		// 敏感词过滤
       if ((!CMiscHelp.CheckUserInput(m_InputHomeTown.label.text, "card_hometown_has_sensitive_word")) ||
           (!CMiscHelp.CheckUserInput(m_InputSign.label.text, "card_signature_has_sensitive_word")) ||
           (!CMiscHelp.CheckUserInput(m_InputDescription.label.text, "card_description_has_sensitive_word"))
           )
        {
            m_InputHomeTown.label.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_InputHomeTown.label.text);
            m_InputSign.label.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_InputSign.label.text);
            m_InputDescription.label.text = CSensitiveWordManager.GetInstance().FilterSensitiveWordAll(m_InputDescription.label.text);
            return;
        }
		
		// EndEdit runs before the comparisons below, which still read the card's stored values.
		logicCardManager.GetInstance().EndEdit();

        bool isNeedSend = false;
        // The message holds the operation code followed by pairs of parameter ID and new value.
        // For example, changing only the signature sends the op code, then ProfileSign, then the
        // text.
        CDataArray msg = new CDataArray();
        msg.Push((int)enumClientOp.enumWndCtrl_SetCardInfo);
		
        if (0 != string.Compare(m_InputDescription.label.text, usrCard.GetWideStr(enumCardParams.enumCardParam_Description)))
        {
            msg.Push((int)enumCardParams.enumCardParam_Description);
            msg.Push(m_InputDescription.label.text);
            isNeedSend = true;
        }

        if (0 != string.Compare(m_InputSign.label.text, usrCard.GetWideStr(enumCardParams.enumCardParam_ProfileSign)))
        {
            msg.Push((int)enumCardParams.enumCardParam_ProfileSign);
            msg.Push(m_InputSign.label.text);
            isNeedSend = true;
        }

        if (0 != string.Compare(m_InputHomeTown.label.text, usrCard.GetWideStr(enumCardParams.enumCardParam_Home)))
        {
            msg.Push((int)enumCardParams.enumCardParam_Home);
            msg.Push(m_InputHomeTown.label.text);
            isNeedSend = true;
        }

        if (usrCard.GetInt(enumCardParams.enumCardParam_TitleID, 0) != m_curTitleId)
        {
            msg.Push((int)enumCardParams.enumCardParam_TitleID);
            msg.Push(m_curTitleId);
            isNeedSend = true;
        }

        if (m_OldStarSignIndex != CConstellationManager.getInstance().starIndex)
        {
            msg.Push((int)enumCardParams.enumCardParam_StarSign);
            msg.Push(CConstellationManager.getInstance().starIndex);
            isNeedSend = true;
        }
		
        // The message is flushed only when at least one field changed. With no changes nothing is
        // sent, but OnQuitEdit below still fires.
        if (isNeedSend)
        {
            msg.Flush();
        }
		
		m_GameObjCardRoot.SendMessage("OnQuitEdit", SendMessageOptions.DontRequireReceiver);
	}

	void OnClkShowChangeName()
	{
		CChangeNameManager.GetInstance().ShowChangeNameWnd(logicCardManager.GetInstance().ChangeNameInitializer);
	}
	
	// 修改姓名点击
	void RequestChangeName(enumChangeNameModule type)
	{
	}
	
	// 称号点击
	void OnClkShowTitleList()
	{
		// Each show adds one OnTitleChange subscription, and the matching hide removes one.
		// Showing twice without hiding would make each title change call the handler twice.
		CTitleManager.GetInstance().changeTilte += OnTitleChange;
		CMiscHelp.SetAvatarVisible(false);
		CTitleManager.GetInstance().OpenTitlePage(m_curTitleId);
	}
	
	void OnClkHideTitleList()
	{
		
		CMiscHelp.SetAvatarVisible(true);
		CTitleManager.GetInstance().OnDestroyUI();
		CTitleManager.GetInstance().changeTilte -= OnTitleChange;
	}
	
	/// <summary>
	/// Changing only m_curTitleId is enough for save to include the title, because save compares
	/// this field with the card.
	/// </summary>
	void OnTitleChange(int index)
	{
		m_curTitleId = index;
		m_LabelTitle.text = CTextHelp.GetInstance().GetText("title_" + index);
	}
	
	// 星座点击
	void OnClkShowStarSign()
	{
		// As with the title list, show subscribes and hide unsubscribes. The handler only updates
		// the label, and the value to save is read from the manager's starIndex.
		CConstellationManager.getInstance().changeStatSign += OnStarSignChanged;
		CConstellationManager.getInstance().OpenStarPage();
	}
	
	void OnClkHideStarSign()
	{
		CConstellationManager.getInstance().OnDestroyUI();
		CConstellationManager.getInstance().changeStatSign -= OnStarSignChanged;
	}
	
	void OnStarSignChanged(int index)
	{
		m_LabelStarSign.text = CTextHelp.GetInstance().GetText("starSign" + index);
	}

    void OnClkCanclePhotoDevice()
    {
        m_GameObjSelectDevicePhoto.SetActive(false);
    }

    /// <summary>
    /// Hides the source chooser, switches the card root to its photo-edit page, and then asks the
    /// snapshot component on the "uiCamera" object to take a picture. If that object or component
    /// is absent, the page still switches but no capture starts.
    /// </summary>
    void OnClkPhotoDeviceCamera()
    {
        m_GameObjSelectDevicePhoto.SetActive(false);
        m_GameObjCardRoot.SendMessage("OnChangePagePhotoEdit", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("uiCamera");
        CMonoSnapLib snapLib = (null != go) ? go.GetComponent<CMonoSnapLib>() as CMonoSnapLib : null;
        if (null != snapLib)
        {
            snapLib.SnapFromCamera(new CSnapshot.OnDoneCallback(OnSnapDoneCallback),
                new CSnapshot.OnCancelCallback(OnCameraCancelCallback));
        }
    }

    /// <summary>
    /// Works like the camera path but picks from the photo library. Its cancel callback clears the
    /// active photo without showing any message.
    /// </summary>
    void OnClkPhotoDevicePhotoLib()
    {
        m_GameObjSelectDevicePhoto.SetActive(false);
        m_GameObjCardRoot.SendMessage("OnChangePagePhotoEdit", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("uiCamera");
        CMonoSnapLib snapLib = (null != go) ? go.GetComponent<CMonoSnapLib>() as CMonoSnapLib : null;
        if (null != snapLib)
        {
            snapLib.SnapFromPhotoLib(new CSnapshot.OnDoneCallback(OnSnapDoneCallback),
                new CSnapshot.OnCancelCallback(OnAlbumCancelCallback));
        }
    }

    //打开相机或者相册后拍摄照片回调
    void OnSnapDoneCallback(string msg)
    {
        Texture2D pic = null;
        // A path under the user root is made relative by removing the root and one more character
        // for the separator. For example, root "/u" and "/u/p.jpg" becomes "p.jpg", which is the
        // form CReadVar.ReadFile is called with here.
        if (msg.StartsWith(CIOVar.GetUserRootPath()))
        {
            msg = msg.Substring(CIOVar.GetUserRootPath().Length + 1);
        }
        Debug.Log("OnSnapDoneCallback filePath:" + msg);
        byte[] fileData = CReadVar.ReadFile(msg);
        if (null != fileData && 0 != fileData.Length)
        {
            // The 1x1 texture is only a placeholder, since LoadImage replaces its size and
            // contents with the decoded image. If the file is empty or unreadable, a null texture
            // is handed to the photo manager along with the path.
            pic = new Texture2D(1, 1, TextureFormat.RGB24, false);
            pic.LoadImage(fileData);
        }

        fileData = null;
        CPhotoManager.GetInstance().SetCurActivePhoto(pic, msg);
    }

    //取消打开相机
    void OnCameraCancelCallback(string msg)
    {
        // The active photo is cleared on every cancel. Only the result string "2" also shows the
        // "open_camera_failed" message box.
        CPhotoManager.GetInstance().SetCurActivePhoto(null, "");
        if (msg.CompareTo("2") == 0)
        {
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText("open_camera_failed"),
                (OnMsgBoxClkCallBack)null, (CDataArray)null);
        }
    }

    //取消打开相册
    void OnAlbumCancelCallback(string msg)
    {
        CPhotoManager.GetInstance().SetCurActivePhoto(null, "");
    }

    void OnClkPhotoEdit()
    {
        m_GameObjSelectDevicePhoto.SetActive(true);
    }

    /// <summary>
    /// Each numbered handler forwards a fixed slot from 0 to 7 to OnClkPhotoView.
    /// </summary>
    void OnClkPhotoView0()
    {
        OnClkPhotoView(0);
    }

    void OnClkPhotoView1()
    {
        OnClkPhotoView(1);
    }

    void OnClkPhotoView2()
    {
        OnClkPhotoView(2);
    }

    void OnClkPhotoView3()
    {
        OnClkPhotoView(3);
    }

    void OnClkPhotoView4()
    {
        OnClkPhotoView(4);
    }

    void OnClkPhotoView5()
    {
        OnClkPhotoView(5);
    }

    void OnClkPhotoView6()
    {
        OnClkPhotoView(6);
    }

    void OnClkPhotoView7()
    {
        OnClkPhotoView(7);
    }

    /// <summary>
    /// Acts only when this window sits under "SubWnd_Main" inside "Wnd_Card", and the index must be
    /// below the photo count of the viewed user's card photo library. For example, with 3 photos,
    /// slots 0 to 2 open the viewer and slots 3 to 7 do nothing.
    /// </summary>
    void OnClkPhotoView(int activeIndex)
    {
        Transform mainPanel = this.transform.parent;
        if (null == mainPanel || 0 != string.Compare("SubWnd_Main", mainPanel.gameObject.name))
        {
            return;
        }

        Transform cardRoot = mainPanel.parent;
        if (null == cardRoot || 0 != string.Compare("Wnd_Card", cardRoot.gameObject.name))
        {
            return;
        }
        long userId = logicCardManager.GetInstance().GetTargetUserID();
        CPlayerPhotoLib lib = CPhotoManager.GetInstance().GetPlayerPhotoLib(EPhotoType.EPhotoType_Card, userId);
        if (0 == lib.GetPhotoCount())
        {
            return;
        }

        if (lib.GetPhotoCount() <= activeIndex)
        {
            return;
        }

        cardRoot.SendMessage("OnChangePagePhotoViewAtIndex", activeIndex, SendMessageOptions.DontRequireReceiver);
    }

	/// <summary>
	/// Uses the same field comparisons as OnClkSave, but without the sensitive-word check, and
	/// returns at the first difference. It returns false when the player's card cannot be
	/// allocated.
	/// </summary>
	public bool IsContentChanged()
	{
        long userId = IHelp.GetMainRole().GetUserId();
        CUserCardParams usrCard = logicCardManager.GetInstance().AllocUserCard(userId);
        if (null == usrCard)
            return false;

        if (0 != string.Compare(m_InputDescription.label.text, usrCard.GetWideStr(enumCardParams.enumCardParam_Description)))
        {
            return true;
        }

        if (0 != string.Compare(m_InputSign.label.text, usrCard.GetWideStr(enumCardParams.enumCardParam_ProfileSign)))
        {
            return true;
        }

        if (0 != string.Compare(m_InputHomeTown.label.text, usrCard.GetWideStr(enumCardParams.enumCardParam_Home)))
        {
            return true;
        }

        if (usrCard.GetInt(enumCardParams.enumCardParam_TitleID, 0) != m_curTitleId)
        {
            return true;
        }

        if (m_OldStarSignIndex != CConstellationManager.getInstance().starIndex)
        {
            return true;
        }
		return false;
	}
}
