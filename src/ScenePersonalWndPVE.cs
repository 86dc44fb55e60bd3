/*
 * Runs the PVE chapter screen, which switches between three views: the chapter view, a stage
 * details panel and a chapter award panel. Each section has one chapter prefab, created the first
 * time that section is shown. Every frame, Update polls CPveManager for the highest passed stage
 * and uses it to jump to the newest chapter and to trigger a story dialog. It also takes in any
 * section and stage passed through the window controller, and refreshes the award button.
 * m_CurSectionPage is a 0-based page index, while the managers and chapter prefabs take 1-based
 * chapter numbers, so calls add 1. The UI lookups in OnPageInit must have run before the page is
 * shown or updated.
 */
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

public class ScenePersonalWndPVE : MonoBehaviour
{
    /// <summary>
    /// 当前类型的ui页
    /// </summary>
    private enum enumPVEPage
    {
        /// <summary>
        /// OnClkReturn only checks for Main: from any other page it goes back to Main, and from
        /// Main it leaves the PVE screen.
        /// </summary>
        enumPVEPage_Main = 0,
        enumPVEPage_StageInfo,
        enumPVEPage_Awards,
    }

    private Transform m_SectionRoot;
    private GameObject m_btnPreSection;
    private GameObject m_btnNextSection;
    private GameObject m_btnSectionAward;
    private uiLogicStageInfo m_musicInfo;
    private UILabel m_LabelStarGet;
    private UILabel m_LabelStarTotal;
    private uiLogicSectionAward m_WndStageGetAllStar;
    private Transform m_EquipProp;

    /// <summary>
    /// 副本图片
    /// </summary>
    private Transform m_picture;

    private Animation m_Anim;
    private UIButtonScale uiscal;
    private Transform m_GotShow;

    //完成初始化
    private bool isPageInit;
    //最大通关关卡ID
    private int m_PassedLevel;
    private int m_LastTaskCnt;
    //当前章节索引 单号
    private int m_CurSectionPage;

    //当前PVE ui枚举索引
    private enumPVEPage m_CurPVEPage;

    //上次检测索引
    private int m_lastStarCount;
    /// <summary>
    /// Starts at -1, which the GetInt default of 0 does not match, so the first _SetButtonState
    /// call normally does not skip.
    /// </summary>
    private int m_lastState;

    /// <summary>
    /// Entry i holds the instance of prefab chapter(i+1) and stays null until that section is first
    /// shown.
    /// </summary>
    private GameObject[] m_ArraySection;


    #region unity内置函数

    void Awake()
    {
        m_CurSectionPage = -1;
        m_LastTaskCnt = 0;
        m_PassedLevel = 0;
        m_CurPVEPage = enumPVEPage.enumPVEPage_Main;

        m_lastStarCount = 0;
        m_lastState = -1;

        int count = CPveManager.GetInstance().GetSectionCount();

        // With no sections the array stays null, and OnDestroy checks for that.
        if (count == 0)
        {
            m_ArraySection = null;
            return;
        }

        m_ArraySection = new GameObject[count];
    }
        
    public void OnPageInit()
    {
        // The flag makes the Find lookups run only once, however often the page is initialised.
        if (!(isPageInit))
        {
            isPageInit = true;
            m_SectionRoot = transform.Find("Panel/uiRootMin/anchorCenter");
            m_btnPreSection = transform.Find("Panel/uiRootMin/anchorLeft/Btn_Pre").gameObject;
            m_btnNextSection = transform.Find("Panel/uiRootMin/anchorRight/Btn_Next").gameObject;
            m_btnSectionAward = transform.Find("Panel/uiRootMin/anchorRB/gift").gameObject;
            m_musicInfo = transform.Find("Wnd_PVENEW_details").GetComponent<uiLogicStageInfo>();
            m_LabelStarGet = transform.Find("Panel/uiRootMin/anchorRB/gift/Label_StarGet").GetComponent<UILabel>();
            m_LabelStarTotal = transform.Find("Panel/uiRootMin/anchorRB/gift/Label_StarTotal").GetComponent<UILabel>();
            m_WndStageGetAllStar = transform.Find("ui_gift").GetComponent<uiLogicSectionAward>();
            m_EquipProp = transform.Find("Panel/PropsEquipBar");
            m_Anim = transform.Find("Panel/uiRootMin/anchorRB/gift/btn_Award/btn_Award").GetComponent<Animation>();
            uiscal = transform.Find("Panel/uiRootMin/anchorRB/gift/btn_Award").GetComponent<UIButtonScale>();
            m_GotShow = transform.Find("Panel/uiRootMin/anchorRB/gift/btn_Award/GetShow");
            m_picture = CMiscHelp.GetChildComponent<Transform>(transform, "Panel/uiRootMin/anchorLT/text");
        }
    }

    void OnDestroy()
    {
        if(null != m_ArraySection)
        {
            for(int i=0; i<m_ArraySection.Length; ++i)
            {
                // Only chapters that were actually instantiated get their cached prefab cleared,
                // using the same path that UpdateSectionUI loads from.
                if(null != m_ArraySection[i])
                    IHelp.GetResManager().ClearCache("Prefab/ui/pve/chapter" + (i+1));
            }
        }
        m_ArraySection = null;
    }
#endregion

#region 按钮页面切换
    /// <summary>
    /// 页面切换到主副本ui
    /// </summary>
    public void ShowPageMain()
    {
        m_CurPVEPage = enumPVEPage.enumPVEPage_Main;
        m_musicInfo.gameObject.SetActive(false);
        CMiscHelp.SetActive(m_WndStageGetAllStar.gameObject, false);
        CMiscHelp.SetActive(m_EquipProp.gameObject, true);
        // Re-shows the chapter, its arrows and the award button, which ShowPageStageInfo hid.
        UpdateSectionUI(m_CurSectionPage);
    }

    /// <summary>
    /// 页面切换到章节领取ui
    /// </summary>
    void ShowSectionAward()
    {
        m_CurPVEPage = enumPVEPage.enumPVEPage_Awards;
        m_musicInfo.gameObject.SetActive(false);
        CMiscHelp.SetActive(m_WndStageGetAllStar.gameObject, true);
        // Clamped because m_CurSectionPage starts at -1; for example, -1 becomes 0, and the award
        // panel then gets chapter 1 with that chapter's sub-level count.
        int sectionIndex = Mathf.Clamp(m_CurSectionPage, 0, MaxSectionIndex);
        m_WndStageGetAllStar.InitSection(sectionIndex + 1, CPveManager.GetInstance().GetSubLevelCount(sectionIndex+1));

        Camera uiCamera1 = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != uiCamera1)
        {
            // SendMessage with DontRequireReceiver, so nothing fails if no script on the camera
            // handles it.
            uiCamera1.transform.SendMessage("ShowUITopShared", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    void ShowPageStageInfo(int subLevel)
    {
        // For a locked stage the player only gets a hint, and the current page and visibility are
        // left unchanged.
        if(!CPveManager.GetInstance().IsUnlockedAlready(m_CurSectionPage+1, subLevel))
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("pveLocked", true);
            return;
        }
        m_CurPVEPage = enumPVEPage.enumPVEPage_StageInfo;
        CMiscHelp.SetActive(m_btnSectionAward, false);
        CMiscHelp.SetActive(m_WndStageGetAllStar.gameObject, false);
        CMiscHelp.SetActive(m_EquipProp.gameObject, false);

        // Hides every chapter so that only the details panel and nothing behind it stays visible.
        for (int i = 0; i < m_ArraySection.Length; ++i)
        {
            CMiscHelp.SetActive(m_ArraySection[i], false);
        }

        CMiscHelp.SetActive(m_btnPreSection, false);
        CMiscHelp.SetActive(m_btnNextSection, false);

        m_musicInfo.gameObject.SetActive(true);
        m_musicInfo.OnInit(m_CurSectionPage + 1, subLevel);
    }

    private void CreateStoryGameobj(string dialog, string headUrl)
    {
        Camera uiCamera1 = CRoot.GetInstance().GetCamera().GetUICamera();
        // Without a UI camera no story window is opened.
        if (null == uiCamera1)
            return;

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PveStory);
        GameObject wnd = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_PveStory);

        uiPVEStory wnd1 = (null != wnd) ? wnd.transform.GetComponent<uiPVEStory>() : null;
        if (null != wnd1)
        {
            wnd1.Init(dialog, headUrl);
        }
        return;
    }

    void Start()
    {
        CPveManager.GetInstance().FreshStoryIndexByMaxPassedStageID();
        UserGuideManager.Instance.CheckLevelOpenData();
        CLeveluprewardConfig.GetInstance().DelayOpen();
    }

    void Update()
    {
        int tempID = CPveManager.GetInstance().GetMaxPassedStageID();

        //当前关卡为剧情关卡
        CPveManager.stStoryConfig config = CPveManager.GetInstance().GetCurStoryConfig();
        // Runs every frame: the story dialog is opened whenever the max passed stage equals the
        // story's stage and the viewed page equals the story's page index.
        if (config != null)
        {
            if (tempID == config._stageIdx)
            {
                if (m_CurSectionPage == config._pageIdx)
                {
                    CreateStoryGameobj(config._dialog, config._showHead);
                }
            }
        }

        // The chapter is only recomputed when the max passed stage changes; OnPageShow sets
        // m_PassedLevel to -1 to force this.
        if (m_PassedLevel != tempID)
        {
            int tempLevel = m_PassedLevel;
            m_PassedLevel = tempID;

            int passLevel = 0;
            int invadeLevel = 0;
            passLevel = CPveManager.GetInstance().GetMaxPassedLevel(ref invadeLevel);

            // passLevel is a 1-based chapter number; for example, 3 gives index 2, and 0 gives -1,
            // which is clamped to 0.
            int tempIndex = Mathf.Clamp(passLevel - 1, 0, MaxSectionIndex);
            // A previous value of 0 or below marks the first refresh after Awake or OnPageShow, so
            // the section UI is rebuilt even if the index did not change.
            if(m_CurSectionPage != tempIndex || 0 >= tempLevel)
            {
                m_CurSectionPage = tempIndex;
                UpdateSectionUI(m_CurSectionPage);
            }
        }

        HandleWindBaseMessage();

        _SetButtonState();
    }

    void HandleWindBaseMessage()
    {
        // Update has already copied the max passed stage into m_PassedLevel, so -1 here means the
        // manager reported -1, and the parameters are left for a later frame.
        if(-1 == m_PassedLevel)
            return;

        CDataArray data = CWndController.GetInstance().GetCustomParam(enumPersonPage.PersonPage_PVE);
        if(null == data || 0 == data.GetCount())
            return;

        // Slot 0 holds the 0-based section page and slot 1 the sub-level. UpdateSectionUI clamps
        // only its own copy, so m_CurSectionPage keeps the raw value.
        m_CurSectionPage = data.GetInt(0,0);
        UpdateSectionUI(m_CurSectionPage);
        ShowPageStageInfo(data.GetInt(1, 0));
    }

    void OnPageShow()
    {
        // Moves the title picture to a fixed position for the EN language only.
        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            m_picture.localPosition = new Vector3(120, -8, 0);
        }
        m_CurPVEPage = enumPVEPage.enumPVEPage_Main;
        // HideAvatar
        #region avartor mask
        shopModel.GetInstance().SetAvatarEnable(false);
        // HideRole
        ZaldaDor.Framework.Scene.CMainRole h = IHelp.GetMainRole();
        // Hides the main role while the PVE screen is open.
        h.SetEnable(false);
        #endregion
        m_musicInfo.gameObject.SetActive(false);
        CMiscHelp.SetActive(m_WndStageGetAllStar.gameObject, false);
        m_EquipProp.gameObject.SetActive(true);
        CPveManager.GetInstance().QueryPVEServerList();

        // -1 makes Update take its change branch, with tempLevel at or below 0, so the current
        // chapter is rebuilt.
        m_PassedLevel = -1;

        // Update is called directly so the chapter and buttons are laid out in the same frame the
        // page is shown, not one frame later.
        Update();

        Camera uiCamera1 = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != uiCamera1)
        {
            uiCamera1.transform.SendMessage("ShowUIBackGround", false, SendMessageOptions.DontRequireReceiver);
            // Registers this page with the UI camera as the watched return object; OnPageHide and
            // OnClkReturn clear it again.
            uiCamera1.gameObject.SendMessage("SetWatchReturnObj", gameObject, SendMessageOptions.DontRequireReceiver);
        }

        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_PVE);
    }

    void OnPageHide()
    {
        Camera uiCamera1 = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != uiCamera1)
        {
            // Undoes what OnPageShow changed on the UI camera: it shows the background again and
            // clears the return object.
            uiCamera1.transform.SendMessage("ShowUIBackGround", true, SendMessageOptions.DontRequireReceiver);
            uiCamera1.gameObject.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }
    }
#endregion

#region 按钮交互回调
    /// <summary>
    /// 移动上一章
    /// </summary>
    void MovePreSection()
    {
        // Stops at the first page; if m_CurSectionPage is -1, nothing moves.
        if (0 < m_CurSectionPage)
        {
            --m_CurSectionPage;
            UpdateSectionUI(m_CurSectionPage);
        }
    }

    /// <summary>
    /// 移动到下一张
    /// </summary>
    void MoveNextSection()
    {
        if (MaxSectionIndex > m_CurSectionPage)
        {
            // The award manager is asked about the next chapter, since m_CurSectionPage + 2 is the
            // 1-based number of the chapter after the current 0-based page.
            if(!CPveAwardManager.GetInstance().IsUnlockedAlready(m_CurSectionPage+2))
            {
                // The unlock level is put into the localized text's {0} placeholder.
                int needLevel = CPveAwardManager.GetInstance().GetUnlockLevel(m_CurSectionPage+2);
                string tipsFormat = CTextHelp.GetInstance().GetText("pve_unlock_need_level");                    //开启第二章节需要玩家达到XX级"
                string tips = string.Format(tipsFormat, needLevel);
                CMiscHelp.ShowMessageHint(tips, true);
                return;
            }
            ++m_CurSectionPage;
            UpdateSectionUI(m_CurSectionPage);
        }
    }

    /// <summary>
    /// 刷新章节 --------------刷新点
    /// (old) ScenePersonalWndPVE::MoveNextSection
    /// (old) ScenePersonalWndPVE::MovePreSection
    /// (old) ScenePersonalWndPVE::Update
    /// (old) ScenePersonalWndPVE::ShowPageMain
    /// </summary>
    void UpdateSectionUI(int sectionIndex)
    {
        // Only the local copy is clamped; for example, -1 shows chapter index 0, and an index past
        // the end shows the last chapter.
        sectionIndex = Mathf.Clamp(sectionIndex, 0, MaxSectionIndex);
        for (var i = 0; i < m_ArraySection.Length; ++i)
        {
            if (sectionIndex == i)
            {
                if(null != m_ArraySection[i])
                {
                    m_ArraySection[i].SetActive(true);
                    m_ArraySection[i].SendMessage("OnInit", this, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    // Lazy creation: the chapter prefab is loaded and parented under the centre
                    // anchor the first time its section is shown.
                    GameObject obj = CMiscHelp.Instantiate("Prefab/ui/pve/chapter"+(i+1)) as GameObject;
                    if (null != obj)
                    {
                        obj.transform.parent = m_SectionRoot;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = Vector3.one;
                        obj.name = "chapter" + (i + 1);
                        
                        m_ArraySection[i] = obj;
                        m_ArraySection[i].SetActive(true);
                        // OnPageInit gets the 1-based chapter number before OnInit, so the new
                        // chapter is set up before it is initialised with this window.
                        m_ArraySection[i].GetComponent<uiLogicSection>().OnPageInit(i+1);
                        m_ArraySection[i].SendMessage("OnInit", this, SendMessageOptions.DontRequireReceiver);
                    }
                }
                }
                else
                {
                // Every chapter other than the selected one is hidden, not destroyed, so it can be
                // shown again without loading.
                CMiscHelp.SetActive(m_ArraySection[i], false);
                }
            }

        // The previous arrow is hidden on the first chapter and the next arrow on the last.
        CMiscHelp.SetActive(m_btnPreSection, (0 == sectionIndex) ? false : true);
        CMiscHelp.SetActive(m_btnNextSection, (m_ArraySection.Length - 1 == sectionIndex) ? false : true);
        CMiscHelp.SetActive(m_btnSectionAward, true);

        int curShowChapter = sectionIndex + 1;

        #region 更新星星数字
        int stageCount = CPveManager.GetInstance().GetSubLevelCount(curShowChapter);
        int totalCount = CPveManager.GetInstance().GetStagePassStarCount(curShowChapter);
        m_LabelStarGet.text = totalCount.ToString();
        // Each stage is worth three stars; for example, 10 stages gives "/30".
        m_LabelStarTotal.text = string.Format("/{0:D}", stageCount * 3);
        #endregion
    }

    /// <summary>
    /// 显示主界面任务按钮
    /// </summary>
    void OnClkToTask()
    {
        // Records the PVE page with CRoot and then forwards the click to the UI camera's handler.
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_PVE);
        Camera uiCamera1 = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != uiCamera1)
        {
            uiCamera1.transform.SendMessage("OnClkToTask", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// 显示主界面活动按钮
    /// </summary>
    void OnClkToActivity()
    {
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_PVE);
        Camera uiCamera1 = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != uiCamera1)
        {
            uiCamera1.transform.SendMessage("OnClkToActivity", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// 页面返回
    /// </summary>
    void OnClkReturn()
    {
        if (enumPVEPage.enumPVEPage_Main == m_CurPVEPage)
        {
            //返回非PVE界面
            Camera uiCamera1 = IHelp.GetUICamera();
            if (null != uiCamera1)
            {
                uiCamera1.gameObject.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
                uiCamera1.gameObject.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);

                // Also destroys a story window left as a child of the UI camera, found by its
                // name.
                Transform temp = uiCamera1.transform.Find("WndPveStory");
                if (null != temp)
                {
                    CMiscHelp.Destroy(temp);
                }
            }          
        }
        else
        {
            ShowPageMain();
        }
    }

    void OnGuideStage()
    {
        // Opens sub-level 1 of the current chapter, which still goes through the unlock check.
        ShowPageStageInfo(1);
    }
#endregion

    private int MaxSectionIndex
    {
        get
        {
            // Derived each time from the manager's section count; for example, 5 sections gives 4.
            return CPveManager.GetInstance().GetSectionCount()-1;
        }
    }

    private void _SetButtonState()
    {
        // Returns early if the button animation or scale component was not found in OnPageInit.
        if(null == m_Anim || uiscal == null)
            return;
        int sectionIndex = m_CurSectionPage + 1;
        int stagePassCount = CPveManager.GetInstance().GetStagePassStarCount(sectionIndex);
        int state = IHelp.GetMainRole().GetNetProperty().GetInt("IsPVEAward" + sectionIndex, 0);
        // Returns early unless the star count or the award flag changed since the last frame, so
        // the button state is not reset every frame.
        if (m_lastStarCount == stagePassCount && m_lastState == state)
            return;
        m_lastStarCount = stagePassCount;
        m_lastState = state;

        // There are three states: not all stars earned, all stars earned with the award claimed
        // (flag 1), and all stars earned with the award unclaimed.
        int stageCount = CPveManager.GetInstance().GetSubLevelCount(sectionIndex);
        //3颗星一关
        if (stagePassCount < stageCount * 3)
        {
            //旋转状态
            m_Anim.enabled = false;
            // Not all stars yet: the button is visible and static, reset to unit scale and zero
            // rotation. For example, 8 stages need 24 stars.
            m_Anim.gameObject.SetActive(true);
            m_Anim.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            m_Anim.gameObject.transform.localEulerAngles = Vector3.zero;
            uiscal.enabled = true;
            //星星领取状态
            m_GotShow.gameObject.SetActive(false);
            return;
        }

        //领取后的状态
        if (state == 1)
        {
            // Award claimed: the animated button is hidden and the claimed marker is shown
            // instead.
            m_Anim.enabled = false;
            m_Anim.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            m_Anim.gameObject.transform.localEulerAngles = Vector3.zero;
            uiscal.enabled = false;
            m_Anim.gameObject.SetActive(false);
            m_GotShow.gameObject.SetActive(true);
        }
        else //领取之前的状态
        {
            // All stars earned but not yet claimed: the animation plays to draw attention to the
            // button.
            m_Anim.enabled = true;
            uiscal.enabled = true;
            m_Anim.gameObject.SetActive(true);
            m_GotShow.gameObject.SetActive(false);
        }
    }
}
