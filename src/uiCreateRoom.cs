/*
 * Controls a create-room dialog with name and password inputs, an optional top-card toggle, and a
 * scene picker that cycles through waiting-room scenes by buttons or horizontal swipe.
 * m_curPageIndex holds the chosen scene. Every change writes it back to
 * DanceSceneManager.ActiveWaitingRoomIndex, refreshes the scene name and clears m_bPageDone. While
 * the flag is clear, Update retries loading the preview texture each frame until SetTextureIcon
 * reports success. In chat-room mode the picker arrows are hidden and a chat-room scene is forced.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.UIHelp;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiCreateRoom : MonoBehaviour
{
    UILabel m_uiName = null;
    UILabel m_uiPassword = null;
    Transform m_useTopCard = null;
    bool isPageInit = false;
    UIInput m_Input = null;

    UITexture m_uiTexture = null;
    UILabel m_labelSceneName = null;
    Transform buttonPre = null;
    Transform buttonNext = null;
    int m_curPageIndex;
    private bool m_bPageDone;
    private Vector3 m_initScale;
    private uiHelpDMSlider m_helperSlider = null;
    /// <summary>
    /// Runs once per instance. The name length limit comes from misc config: "roomNameMax" (default
    /// "8,0") for simplified Chinese and "roomNameMaxEN" (default "14,0") otherwise. The value is
    /// passed to SetInputLimit as read.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit) return;
        isPageInit = !isPageInit;

        m_uiName = transform.Find("uiRootMin/createBox/input_name/Label").GetComponent<UILabel>();
        m_Input = m_uiName.transform.parent.GetComponent<UIInput>();
        m_uiPassword = transform.Find("uiRootMin/createBox/input_password/Label").GetComponent<UILabel>();
        m_useTopCard = transform.Find("uiRootMin/createBox/3/box/searchPic");
        if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            string szEN = CMiscConfig.GetInstance().GetValue("roomNameMax", "8,0");
            CMiscHelp.SetInputLimit(m_Input, szEN);
        }
        else
        {
            string szCN = CMiscConfig.GetInstance().GetValue("roomNameMaxEN", "14,0");
            CMiscHelp.SetInputLimit(m_Input, szCN);
        }
        // The top-card toggle is shown only when the player owns at least one of prop 10006.
        CMiscHelp.SetActive(m_useTopCard, IsNeedShowTopCard);

        m_bPageDone = false;
        m_curPageIndex = DanceSceneManager.GetInstance().ActiveWaitingRoomIndex;
        m_uiTexture = CMiscHelp.GetChildComponent<UITexture>(transform, "uiRootMin/createBox/sceneImage/sceneImage");
        // This scale is the target size passed to SetTextureIcon. The fixed vector is used only
        // when no texture control exists.
        m_initScale = (null != m_uiTexture) ? m_uiTexture.transform.localScale : new Vector3(303f, 206f, 1f);
        m_labelSceneName = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/createBox/sceneImage/sceneName");
        buttonPre = transform.Find("uiRootMin/createBox/sceneImage/buttonPre");
        if (null != buttonPre)
        {
            UIEventListener.Get(buttonPre.gameObject).onClick += OnClkPrePage;
        }
        buttonNext = transform.Find("uiRootMin/createBox/sceneImage/buttonNext");
        if (null != buttonNext)
        {
            UIEventListener.Get(buttonNext.gameObject).onClick += OnClkNextPage;
        }

        //滑动条
        m_helperSlider = new uiHelpDMSlider(_OnClkSlider, uiHelpDMSlider.enumSliderType.enumSliderType_Horizonal, CMiscHelp.GetChildComponent<BoxCollider>(transform, "uiRootMin/createBox/sceneImage/sceneImageBG"));

        OnFreshWaitingRoom();
    }
    /// <summary>
    /// Runs every time the dialog is shown. In chat-room mode, if the stored index is not a
    /// chat-room scene, a random chat-room index is chosen and published to DanceSceneManager. The
    /// password is always cleared.
    /// </summary>
    void OnEnable()
    {
        if (CRoomMananger.RoomMainType.RoomType_ChatRoom == CRoomMananger.GetInstance().CurRoomMainType)
        {
            CMiscHelp.SetActive(buttonPre, false);
            CMiscHelp.SetActive(buttonNext, false);
            m_uiName.text = CTextHelp.GetInstance().GetText("ChatRoom_Default_Name");
            if (!DanceSceneManager.GetInstance().IsCurrenChatRoomScene(m_curPageIndex))
            {
                m_curPageIndex = DanceSceneManager.GetInstance().GetRamdonChatRoomIndex();
                DanceSceneManager.GetInstance().ActiveWaitingRoomIndex = m_curPageIndex;
            }
            OnFreshWaitingRoom();
        }
        else
        {
            CMiscHelp.SetActive(buttonPre, true);
            CMiscHelp.SetActive(buttonNext, true);
            m_uiName.text = CTextHelp.GetInstance().GetText("Room_Default_Name");
        }

        m_uiPassword.text = "";
    }
	
    void OnConfirm()
    {
        // Passwords longer than 4 characters are refused. For example "12345" (length 5) shows the
        // hint, while "1234" and an empty password go through.
        if (m_uiPassword.text.Length > 4)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("Room_Invalid_Pwd_Out_Of_Max_Len");
            return;
        }

		// Whether to use the top card is read from the toggle icon's visible state.
		CRoomMananger.GetInstance().CreateRoom(GetRoomName(), m_uiPassword.text, m_useTopCard.gameObject.activeSelf);

        //新手保护，已经进行过进入和退出操作
        CLeveluprewardConfig.GetInstance().SetCurrentEnterOutLev();
    }

    void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        // Once the texture has loaded, or when there is no texture control, Update does nothing.
        if (m_bPageDone || (null == m_uiTexture))
        {
            return;
        }

        string strSceneNameRoot = "";
        string strSceneName = "";
        DanceSceneManager.GetInstance().GetWaitingRoomInfo(m_curPageIndex, ref strSceneNameRoot, ref strSceneName);
        // A false result leaves m_bPageDone clear, so the load is tried again next frame.
        m_bPageDone = CMiscHelp.SetTextureIcon(m_uiTexture, strSceneNameRoot, m_initScale);
    }

    void LateUpdate()
    {
        if (null != m_helperSlider)
        {
            m_helperSlider.CallLateUpdate();
        }
    }

    private void _OnClkSlider(bool cmdPre)
    {
        Debug.Log(string.Format("Clk => {0}", cmdPre ? "Pre" : "Next"));
        // Swipes are ignored in chat-room mode, which matches the hidden arrow buttons.
        if (CRoomMananger.RoomMainType.RoomType_ChatRoom == CRoomMananger.GetInstance().CurRoomMainType)
        {
            return;
        }
        if (cmdPre)
        {
            OnClkPrePage(null);
        }
        else
        {
            OnClkNextPage(null);
        }
    }

    /// <summary>
    /// Steps back with wrap-around. With 5 scenes, index 0 becomes 4.
    /// </summary>
    void OnClkPrePage(GameObject go)
    {
        m_bPageDone = false;
        --m_curPageIndex;
        if (0 > m_curPageIndex)
        {
            m_curPageIndex = DanceSceneManager.GetInstance().GetWaitingRoomCount() - 1;
        }
        DanceSceneManager.GetInstance().ActiveWaitingRoomIndex = m_curPageIndex;
        OnFreshWaitingRoom();
    }

    /// <summary>
    /// Steps forward with wrap-around. With 5 scenes, index 4 becomes 0.
    /// </summary>
    void OnClkNextPage(GameObject go)
    {
        m_bPageDone = false;
        ++m_curPageIndex;
        if (DanceSceneManager.GetInstance().GetWaitingRoomCount() <= m_curPageIndex)
        {
            m_curPageIndex = 0;
        }
        DanceSceneManager.GetInstance().ActiveWaitingRoomIndex = m_curPageIndex;
        OnFreshWaitingRoom();
    }

    /// <summary>
    /// Only the name label is set here. Clearing the flag hands the texture load to Update.
    /// </summary>
    void OnFreshWaitingRoom()
    {
        m_bPageDone = false;
        if (null != m_labelSceneName)
        {
            string strSceneNameRoot = "";
            string strSceneName = "";
            DanceSceneManager.GetInstance().GetWaitingRoomInfo(m_curPageIndex, ref strSceneNameRoot, ref strSceneName);
            m_labelSceneName.text = strSceneName;
        }
    }

    /// <summary>
    /// Flips the toggle icon. When the player owns no top card, it shows a hint and forces the icon
    /// off instead.
    /// </summary>
    void OnUseTopCard()
    {
        if (!IsNeedShowTopCard)
        {
            CMiscHelp.ShowMessageHint("NoUseTopCardToUse");
            CMiscHelp.SetActive(m_useTopCard, false);
            return;
        }
        CMiscHelp.SetActive(m_useTopCard, !m_useTopCard.gameObject.activeSelf);
    }

    bool IsNeedShowTopCard
    {
        get
        {
            if (0 < CPropManager.GetInstance().GetPropAmount(10006))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// An empty name falls back to the default room-name text.
    /// </summary>
    string GetRoomName()
    {
        if (string.IsNullOrEmpty(m_uiName.text))
        {
            return CTextHelp.GetInstance().GetText("Room_Default_Name");
        }
        return m_uiName.text;
    }
}
