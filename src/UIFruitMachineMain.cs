/*
 * Drives the fruit-machine main page. At init it collects the bet buttons and a ring of fruit
 * cells from the scene hierarchy. It joins the machine on the server when shown and leaves when
 * closed, retrying on timeouts. Bets build up on CBtnItemData buttons, and a start click sends
 * them through CFruitMachineCtrllor and begins a slow run. When the controller reports the result,
 * Update animates the ring through the CFruitIssue cells: it accelerates, decelerates onto the
 * first winning index, flashes the winners and opens the result page. Watchers added in OnPageShow
 * are removed in OnPageHide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

/// <summary>
/// 主界面
/// </summary>
public class UIFruitMachineMain : IMonoBase
{
    /// <summary>
    /// Top ring speed of the showing phase, in cells per second. The Ending step also uses it as
    /// the starting speed in its deceleration formula.
    /// </summary>
    private const float C_maxSpeed = 16f;

    /// <summary>
    /// Animation phases held in m_circleType. They are plain int constants, so
    /// OnFruitMachineStateChanged passes the literal 2 for the showing phase.
    /// </summary>
    private class FruitCircleType
    {
        public const int FruitCircleType_Idle = 0;
        public const int FruitCircleType_SlowRun = 1;
        public const int FruitCircleType_Showing = 2;
        public const int FruitCircleType_Stop = 3;
    }

    /// <summary>
    /// Sub-steps of the showing phase: accelerate for a set distance, decelerate onto the winning
    /// cell, then flash the results.
    /// </summary>
    private class FruitShowingStep
    {
        public const int Step_First = 0;
        public const int Step_Ending = 1;
        public const int Step_Result = 2;
    }

    /// <summary>
    /// Idle light patterns. IdleType_MAX is the pattern count used for the random rotation in
    /// OnUpdateCircleIdle, not a pattern itself.
    /// </summary>
    private class FruitIdleType
    {
        public const int IdleType_All = 0;
        public const int IdleType_Vertical = 1;
        public const int IdleType_Horizontal = 2;
        public const int IdleType_Half = 3;

        public const int IdleType_MAX = 4;
    }

    /// <summary>
    /// Set after the first FruitGCash change has been shown and reset only in OnPageInit. Later
    /// gold changes reach the label through OnCallBackGoldAndScore or OnPageShow.
    /// </summary>
    private bool m_firstGetGold = false;
    /// <summary>
    /// Bound to the main role's net properties while the page is shown, so OnMainRoleNetPropChanged
    /// sees changes to FruitGCash and FruitLock.
    /// </summary>
    private CDataModelNetProperty m_mainRoleNetProp = new CDataModelNetProperty();

    /// <summary>
    /// One light on the fruit ring. It wraps the bg_Effect sprite of a cell and shows it at an
    /// alpha from 0 to 1. A cell built from a null transform holds no sprite, so ShowEffect skips
    /// the colour step.
    /// </summary>
    private class CFruitIssue
    {
        private UISprite m_activeTrans = null;
        private Transform m_baseGO = null;

        public CFruitIssue(Transform effectTrans)
        {
            m_activeTrans = effectTrans != null ? effectTrans.GetComponent<UISprite>() : null;
        }

        //fStep[0 ~ 1f]
        public void ShowEffect(float fStep)
        {
            CMiscHelp.SetActive(m_activeTrans, true);
            
            if (m_activeTrans != null)
            {
                // Only the alpha carries the fade level; the RGB tint stays white.
                m_activeTrans.color = new Color(1f, 1f, 1f, fStep);
            }
        }

        public void HideEffect()
        {
            CMiscHelp.SetActive(m_activeTrans, false);
        }
    }

    /// <summary>
    /// Phase timer. In Idle it holds seconds into the current 2-second pattern. In SlowRun it is
    /// the ring position in cells. In Showing it is the ring position during Step_First and
    /// Step_Ending, and seconds during Step_Result.
    /// </summary>
    private float m_timeLabor = 0f;
    /// <summary>
    /// Second timer of the showing phase. It holds cells travelled in Step_First and seconds since
    /// deceleration began in Step_Ending. In Step_Result it is a marker that stays -1 until the
    /// result page has been opened once.
    /// </summary>
    private float m_timeLaborSub = 0f;
    /// <summary>
    /// Ring speed in cells per second. After Step_First ends it holds the negative deceleration
    /// instead.
    /// </summary>
    private float m_speed = 1f;
    private int m_circleType = 0;
    private int m_idleType = 0;
    private Transform m_bgOver = null;
    private Transform m_shopBtn = null;

    /// <summary>
    /// False from a successful start request until Step_Result turns it back on. It guards the
    /// start, cancel, change, close and sub-window clicks, so none of them act during a spin.
    /// </summary>
    private bool m_bEnableClkFunc = true;
    private int m_showingStep = 0;
    /// <summary>
    /// Page shown once the server confirms the leave. The shop button switches it to the integral
    /// mall.
    /// </summary>
    private enumPersonPage m_returnPage = enumPersonPage.PersonPage_Main;
    /// <summary>
    /// Counts consecutive leave timeouts; reaching ten triggers a forced leave in OnTimeOverOut.
    /// </summary>
    private int m_outFailedCount = 0;
    /// <summary>
    /// When set, the end of the result page starts another run with the same bets, since bets are
    /// not cleared after a run.
    /// </summary>
    private bool m_bAutoContinueVal = false;
    private Transform m_bTransAutoContinueBtn = null;

    /// <summary>
    /// Bet buttons in child-name order 1, 2, 3 and so on. The ticket array sent to the server uses
    /// the same order.
    /// </summary>
    private List<CBtnItemData> m_transItem = new List<CBtnItemData>();
    /// <summary>
    /// Ring lights indexed from 0 in child-name order under GroupResult. The idle patterns,
    /// firstIssue and resultArray are all used as indices into this list.
    /// </summary>
    private List<CFruitIssue> m_fruitList = new List<CFruitIssue>();
    private UILabel m_curActiveTick = null;

    /// <summary>
    /// While false, Update retries loading the head photo every frame until a load succeeds.
    /// </summary>
    private bool m_bLoadedHead = false;
    private UITexture m_usrHead = null;
    private Vector3 m_usrHeadSize;
    private UISprite m_HeadBox;
    private UILabel m_labelGold = null;
    private UILabel m_labelScore = null;
    private float m_leftTime;

    /// <summary>
    /// Resets the per-visit flags and registers for frame updates on every call. The hierarchy
    /// search and button binding below run only while m_transItem is still empty.
    /// </summary>
    public override void OnPageInit()
    {
		m_bTryCloseAgain = false;
        m_bEnableClkFunc = true;
        m_timeLabor = 0f;
        m_outFailedCount = 0;
        m_firstGetGold = false;
        m_returnPage = enumPersonPage.PersonPage_Main;

        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);

        //Init
        //1. 初始化所有Ticket
        if (m_transItem.Count > 0)
        {
            // Already initialised, so the buttons, fruit cells and click bindings from an earlier
            // call stay in place.
            return;
        }
        int nIndex = 1;
        Transform childTrans = null;
        Transform parentTrans = transform.Find("ROOT/anchor/GroupBuy");
        if (null != parentTrans)
        {
            // Children are named by consecutive numbers. The search stops at the first missing
            // number, so a gap hides every later button.
            while ((childTrans = parentTrans.Find(nIndex.ToString())) != null)
            {
                ++nIndex;

                CBtnItemData itemData = new CBtnItemData(childTrans);
                
                m_transItem.Add(itemData);
            }
        }

        // Overlay shown while a join or leave request is pending; it is hidden when the join
        // succeeds.
        m_bgOver = transform.Find("bgBlack/bg");
        CMiscHelp.SetActive(m_bgOver, true);

        //2. 生成所有Fruit
        parentTrans = transform.Find("ROOT/anchor/GroupResult");
        if (null != parentTrans)
        {
            nIndex = 1;
            childTrans = null;
            Transform attachInfo = null;
            Transform genInfo = null;
            while ((childTrans = parentTrans.Find(nIndex.ToString())) != null)
            {
                ++nIndex;

                genInfo = null;
                // The first cell with a bg_Effect child supplies the template and keeps its own
                // effect. Every later cell gets a clone of it. Cells handled before any template
                // is found get a CFruitIssue without a sprite.
                if (null == attachInfo)
                {
                    attachInfo = childTrans.Find("bg_Effect");
                    genInfo = attachInfo;
                }
                else if (null != attachInfo)
                {
                    genInfo = Instantiate(attachInfo.gameObject).transform;
                    // Assigning parent keeps the world position, so local scale and position are
                    // set again to match the template's placement inside its own cell.
                    genInfo.parent = childTrans;
                    genInfo.localScale = attachInfo.localScale;
                    genInfo.localPosition = attachInfo.localPosition;
                    genInfo.gameObject.name = "bg_Effect";
                }
                
                CFruitIssue activeTransparent = new CFruitIssue(genInfo);
                m_fruitList.Add(activeTransparent);
            }
        }

        //3. 绑定事件和显示
        BindBtnClk("ROOT/anchor/GroupMine/buttonCancel", OnClkCancel);
        BindBtnClk("ROOT/anchor/GroupMine/buttonChange", OnClkChange);
        m_curActiveTick = FindLabel("ROOT/anchor/GroupMine/buttonChange/labal 1");

        //玩家金额属性, 及查询
        m_labelGold = FindLabel("ROOT/anchor/GroupMine/photo 1/labalGold");
        if (null != m_labelGold)
        {
            // Initial balance from the net property, 0 when the key is absent.
            long lGold = IHelp.GetMainRole().GetNetProperty().GetLong("FruitGCash", 0);
            m_labelGold.text = CMiscHelp.ToCacheFormat(lGold);
        }

        //玩家积分属性, 及查询
        m_labelScore = FindLabel("ROOT/anchor/GroupMine/photo 2/labalScore");
        if (null != m_labelScore)
        {
            long lScore = IHelp.GetMainRole().GetNetProperty().GetLong("FruitScore", 0);
            m_labelScore.text = CMiscHelp.ToCacheFormat(lScore);
        }

        m_bLoadedHead = false;
        m_usrHead = FindUITexture("ROOT/anchor/GroupMine/photo/photo");
        if (null != m_usrHead)
        {
            CMiscHelp.SetActive(m_usrHead, false);
            // The original scale is passed to GetCustomUserPhoto on each load attempt in Update.
            m_usrHeadSize = m_usrHead.transform.localScale;
        }
        //HeadBox
        m_HeadBox = CMiscHelp.GetChildComponent<UISprite>(this.transform, "ROOT/anchor/GroupMine/photo/biankuang");

        BindBtnClk("ROOT/anchor/GroupMine/buttonStart", OnClkStart);

        // All four sub-window buttons share OpenSubWndProc, which dispatches on the clicked
        // object's name.
        BindBtnClk("ROOT/anchor/button/btnScore", OpenSubWndProc);
        BindBtnClk("ROOT/anchor/button/btnWinner", OpenSubWndProc);
        BindBtnClk("ROOT/anchor/button/btnHistory", OpenSubWndProc);
        m_shopBtn = BindBtnClk("ROOT/anchor/button/btnShop", OpenSubWndProc);
        //Auto Continue
        m_bAutoContinueVal = false;
        m_bTransAutoContinueBtn = transform.Find("ROOT/anchor/GroupMine/buttonAuto/root/clk");
        BindBtnClk("ROOT/anchor/GroupMine/buttonAuto", OnClkAutoContinue);

        // The shop button stays hidden until the server confirms the join.
        CMiscHelp.SetActive(m_shopBtn, false);

        CMiscHelp.SetActive(FindTransform("ROOT/anchor/GroupMsg/GameObject"), false);
        CWndController.GetInstance().PushPageCache(enumPersonPage.PersonPage_FruitMachineResult);
    }

    /// <summary>
    /// Handles the system close button. While no run is in progress it sends a leave request
    /// instead of closing the page directly; the page switch waits for the server's ServerCallLeave
    /// state.
    /// </summary>
    public override void OnExternCallEvent(IEventBase evt)
    {
        if(evt.GetEventType() == (int)EnumEventType.UIEvent)
        {
            CUIEvent uiEvent = (CUIEvent)evt;
            if (uiEvent.UIEventID == (int)enumSystemPageButton.Button_Close && m_bEnableClkFunc == true)
            {
				OnQueryClosePage();
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        for (int i = 0; i < m_transItem.Count; ++i)
        {
            m_transItem[i].Destroy();
        }
        m_transItem.Clear();
        m_fruitList.Clear();
    }

    #region Event For Item
    /// <summary>
    /// Watcher on the active ticket. It updates the ticket label and clears every bet, so amounts
    /// built with one ticket value do not carry over to another.
    /// </summary>
    private void OnActiveIndexChanged(IEventBase evt)
    {
        IDataEvent eventWithData = (IDataEvent)evt;
        int iData = ((CDataModelInt)eventWithData.DataModel).Data;
        if (null != m_curActiveTick)
        {
            m_curActiveTick.text = CFruitMachineCtrllor.GetTickText(iData);
        }
        ResetBuy();
    }

    /// <summary>
    /// Watcher on the result-page end flag. With auto-continue on it calls OnClkStart, which checks
    /// the lock, the bet total and the balance again before spinning.
    /// </summary>
    private void OnCallUIResultEnd(IEventBase evt)
    {
        if (m_bAutoContinueVal == true)
        {
            OnClkStart(null);
        }
    }

    /// <summary>
    /// Copies the balance and score held in the controller's issue result to the labels.
    /// </summary>
    private void OnCallBackGoldAndScore(IEventBase evt)
    {
        CFruitMachineCtrllor.CFruitIssueResult fruitResult = CFruitMachineCtrllor.GetInstance().GetFruitIssueResult();
        OnFreshGold(fruitResult.curGold);
        OnFreshScore(fruitResult.curScore);
    }

    /// <summary>
    /// A FruitGCash change updates the label only the first time after init. FruitLock enables the
    /// start button's collider only while the lock is 0, and OnClkStart checks the same property
    /// again.
    /// </summary>
    private void OnMainRoleNetPropChanged(IEventBase evt)
    {
        CEventChangeOne changeOneEvent = (CEventChangeOne)evt;
        string strKeyID = (string)changeOneEvent.KeyID;
        if (strKeyID.CompareTo("FruitGCash") == 0)
        {
            if (!m_firstGetGold)
            {
                long lGold = IHelp.GetMainRole().GetNetProperty().GetLong("FruitGCash", 0);
                OnFreshGold(lGold);
                m_firstGetGold = true;
            }
        }
        else if (strKeyID.CompareTo("FruitLock") == 0)
        {
            int nLock = IHelp.GetMainRole().GetNetProperty().GetInt("FruitLock", 0);

            Transform btnTrans = transform.Find("ROOT/anchor/GroupMine/buttonStart");
            BoxCollider collider = btnTrans != null ? btnTrans.GetComponent<BoxCollider>() : null;
            if (null != collider)
            {
                collider.enabled = (nLock == 0);
            }
        }
    }
    #endregion

    #region Event For Fruit Machine State
    /// <summary>
    /// Reacts to the controller's machine state, which server replies set, and which OnTimeOverIn
    /// can also set.
    /// </summary>
    private void OnFruitMachineStateChanged(IEventBase evt)
    {
        IDataEvent eventWithData = (IDataEvent)evt;
        int iData = ((CDataModelInt)eventWithData.DataModel).Data;
        switch (iData)
        {
            case CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallLeave:
                {
                    //停止心跳包
                    CEffectWndManager.GetInstance().PauseOneTick(enumCurrencyType.GOLD);
					CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Waitting);
                    // The leave is confirmed, so the pending leave timeout is cancelled before the
                    // page switch.
                    IHelp.GetEventManager().StopEvent(OnTimeOverOut);
                    //开启界面
                    bool bShow = CWndController.GetInstance().ShowUI(m_returnPage);
                    // If the target page cannot be shown yet, Update retries it every frame and
                    // skips all other work until it succeeds.
                    if (!bShow)
                    {
                        Debug.Log("[TRY AGAIN!]");
                        m_bTryCloseAgain = true;
                    }
                        
                    break;
                }
            // A failed join, including the 5-second timeout from OnTimeOverIn, sends the player
            // back to the main page.
            case CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallJoin_FAILED:
                {
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Main);
                    break;
                }
            case CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallJoin_SUCCESS:
                {
					CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Waitting);
					IHelp.GetEventManager().StopEvent(OnTimeOverIn);
                    CMiscHelp.SetActive(m_bgOver, false);
                    CMiscHelp.SetActive(m_shopBtn, true);
                    break;
                }
            // The server result has arrived, so the showing phase starts (2 is
            // FruitCircleType_Showing).
            case CFruitMachineCtrllor.enumFruitMachineState.State_ServerResult:
                {
                    SwitchCircleType(2);
                    break;
                }
        }
    }
    #endregion

    #region Click & Help Func
    /// <summary>
    /// Toggles auto-continue; the clk child is shown as its on indicator.
    /// </summary>
    private void OnClkAutoContinue(GameObject go)
    {
        m_bAutoContinueVal = !m_bAutoContinueVal;
        CMiscHelp.SetActive(m_bTransAutoContinueBtn, m_bAutoContinueVal);
    }

    /// <summary>
    /// Names must match the button objects under ROOT/anchor/button; an unknown name does nothing.
    /// </summary>
    private void OpenSubWndProc(GameObject go)
    {
        if (null == go)
            return;
        if (!m_bEnableClkFunc)
        {
            return;
        }

        switch (go.name)
        {
            case "btnScore":
                {
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_IntegralRanking);
                    break;
                }
            case "btnWinner":
                {
                    BigWinnerManager.GetInstance().TryGetBigWinnerData();
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_BigWinner);
                    break;
                }
            case "btnHistory":
                {
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FruiMachineHistory);
                    break;
                }
            case "btnShop":
                {
                    // The shop opens by leaving the machine. The page is remembered here and shown
                    // when ServerCallLeave arrives.
                    m_returnPage = enumPersonPage.PersonPage_FruitMachineIntegralMall;
                    OnQueryClosePage();
                    break;
                }
        }
    }
	private bool m_bTryCloseAgain = false;
    /// <summary>
    /// Runs per frame in a fixed order. A pending page switch blocks everything else. Then the head
    /// photo load is retried and the head box sprite is refreshed from IdvHeadBox. Finally the
    /// current phase's animation step runs.
    /// </summary>
    public override void Update()
    {
        if (m_bTryCloseAgain)
        {
            if (CWndController.GetInstance().ShowUI(m_returnPage))
            {
                m_bTryCloseAgain = false;
            }
            return;
        }
        if (!m_bLoadedHead)
        {
            bool bLoadSuccess = CMiscHelp.GetCustomUserPhoto(m_usrHead, IHelp.GetMainRole().GetUserId(),
                                            IHelp.GetMainRole().GetNetProperty().GetLong("HeadPhoto", 0),
                                            IHelp.GetMainRole().GetNetProperty().GetInt("Sex", 0),
                                            m_usrHeadSize);
            if (bLoadSuccess)
            {
                m_bLoadedHead = bLoadSuccess;
                CMiscHelp.SetActive(m_usrHead, true);
            }
        }
        //HeadBox
        m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(IHelp.GetMainRole().GetNetProperty().GetInt("IdvHeadBox",0)).headBoxName;
        if (m_circleType == FruitCircleType.FruitCircleType_Idle)
        {
            OnUpdateCircleIdle();
        }
        else if (FruitCircleType.FruitCircleType_SlowRun == m_circleType)
        {
            OnUpdateCircleRun();
        }
        else if (FruitCircleType.FruitCircleType_Showing == m_circleType)
        {
            OnUpdateCircleShowing();
        }
        else
        {
            OnUpdateCircleStop();
        }
    }

    #endregion

    #region Logic Process
    /// <summary>
    /// 页面参数设置, 显示时调用
    /// </summary>
    public override void OnPageShow()
    {
        base.OnPageShow();

        CChatManager.GetInstance().SetOpenChatBtnVisible(false);

        // Each visit starts the leave-timeout count from zero.
        m_outFailedCount = 0;

        //fresh Gold
        long lGold = IHelp.GetMainRole().GetNetProperty().GetLong("FruitGCash", 0);
        // A balance of 0 does not overwrite the label.
        if (0 < lGold)
        {
            OnFreshGold(lGold);
        }

        //fresh Score
        long lScore = IHelp.GetMainRole().GetNetProperty().GetLong("FruitScore", 0);
        OnFreshScore(lScore);

        //fresh Cur Ticket
        if (null != m_curActiveTick)
        {
            int nTicketID = CFruitMachineCtrllor.GetInstance().GetActiveTickID().Data;
            m_curActiveTick.text = CFruitMachineCtrllor.GetTickText(nTicketID);
        }

        // All ring lights start hidden; the idle animation fades them in on the following frames.
        for (int i = 0; i < m_fruitList.Count; ++i)
        {
            m_fruitList[i].HideEffect();
        }

        CMiscHelp.SetAvatarVisible(false);
        //watch event
        CFruitMachineCtrllor.GetInstance().GetActiveTickID().AddWatcher(OnActiveIndexChanged);
        CFruitMachineCtrllor.GetInstance().GetFruitMachineState().AddWatcher(OnFruitMachineStateChanged);
        CFruitMachineCtrllor.GetInstance().IfNeedFreshGold().AddWatcher(OnCallBackGoldAndScore);
        CFruitMachineCtrllor.GetInstance().GetResultUIEndFlag().AddWatcher(OnCallUIResultEnd);
        m_mainRoleNetProp.Bind(IHelp.GetMainRole().GetNetProperty());
        m_mainRoleNetProp.AddWatcher(OnMainRoleNetPropChanged);

        //发送请求
        bool bHasCalled = CFruitMachineCtrllor.GetInstance().CallServerInOut(true);
        if (bHasCalled)
        {
            CMiscHelp.SetActive(m_bgOver, true);
            IHelp.GetEventManager().PushOnce(5f, OnTimeOverIn);
        }
        
        //Force Cache Portraint Info
        Camera mainCam = IHelp.GetUICamera();
        if (null != mainCam)
        {
            ScenePersonalBtnCallBack portraintCallBack = mainCam.GetComponent<ScenePersonalBtnCallBack>();
            if (null != portraintCallBack)
            {
                portraintCallBack.SetWatchReturnObjMonoID(this.MonoID);
            }
            mainCam.gameObject.SendMessage("ShowGoldDiamondRoot", false, SendMessageOptions.DontRequireReceiver);
        }

        // The waiting page is shown even if no request was sent. The ServerCallJoin_SUCCESS and
        // ServerCallLeave states hide it.
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Waitting);
        // Volume is lowered while the page is shown and set back to 1 in OnPageHide.
        IHelp.GetSoundManager().SetVolume(0.6f);
    }

    /// <summary>
    /// Reverses OnPageShow. It restores the volume and chat button, unbinds the net property and
    /// removes the watchers. It also cancels both request timeouts, so neither fires after the page
    /// is hidden.
    /// </summary>
    public override void OnPageHide()
    {
        IHelp.GetSoundManager().SetVolume(1f);
        base.OnPageHide();

        CChatManager.GetInstance().SetOpenChatBtnVisible(true);
        m_mainRoleNetProp.RemoveWatcher(OnMainRoleNetPropChanged);
        m_mainRoleNetProp.Bind(null);

        //watch event
        CFruitMachineCtrllor.GetInstance().GetActiveTickID().RemoveWatcher(OnActiveIndexChanged);
        CFruitMachineCtrllor.GetInstance().GetFruitMachineState().RemoveWatcher(OnFruitMachineStateChanged);
        CFruitMachineCtrllor.GetInstance().IfNeedFreshGold().RemoveWatcher(OnCallBackGoldAndScore);
        CFruitMachineCtrllor.GetInstance().GetResultUIEndFlag().RemoveWatcher(OnCallUIResultEnd);
        IHelp.GetEventManager().StopEvent(OnTimeOverIn);
        IHelp.GetEventManager().StopEvent(OnTimeOverOut);

        //Cancel Force Cache Portraint Info
        Camera mainCam = IHelp.GetUICamera();
        if (null != mainCam)
        {
            ScenePersonalBtnCallBack portraintCallBack = mainCam.GetComponent<ScenePersonalBtnCallBack>();
            if (null != portraintCallBack)
            {
                portraintCallBack.ClearWatchReturnObj();
            }
            mainCam.gameObject.SendMessage("ShowGoldDiamondRoot", true, SendMessageOptions.DontRequireReceiver);
        }
        
    }
    #endregion

    #region Help Func
    /// <summary>
    /// 发送离开请求
    /// </summary>
    private void OnQueryClosePage()
    {
        // Leave request. Only when it is sent does the page show the waiting page and overlay and
        // start the 3-second retry timer.
        bool bHasCalled = CFruitMachineCtrllor.GetInstance().CallServerInOut(false);
        if (bHasCalled)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Waitting);
            CMiscHelp.SetActive(m_bgOver, true);
            IHelp.GetEventManager().PushOnce(3f, OnTimeOverOut);
        }
    }

    /// <summary>
    /// Join timeout. It sets the controller's state to ServerCallJoin_FAILED, the value
    /// OnFruitMachineStateChanged handles by showing the main page.
    /// </summary>
    private void OnTimeOverIn(bool firstCall, float fTimeDelta, int userData)
    {
        IHelp.GetLogManager().LogError("[Fruit Machine Enter Time Out ]");
        CFruitMachineCtrllor.GetInstance().GetFruitMachineState().Data = CFruitMachineCtrllor.enumFruitMachineState.State_ServerCallJoin_FAILED;
    }

    /// <summary>
    /// Leave timeout that resends the leave request and reschedules itself every 3 seconds.
    /// Timeouts fire at 3, 6, up to 30 seconds: the first nine resend, and the tenth calls
    /// CallServerForceOut and stops rescheduling.
    /// </summary>
    private void OnTimeOverOut(bool firstCall, float fTimeDelta, int userData)
    {
        ++m_outFailedCount;
        IHelp.GetLogManager().LogError(String.Format("[Fruit Machine Leave Time Out {0:D}]", m_outFailedCount));

        if (m_outFailedCount >= 10)
        {
            CFruitMachineCtrllor.GetInstance().CallServerForceOut();
            return;
        }

        CFruitMachineCtrllor.GetInstance().CallServerInOut(false, true);
        IHelp.GetEventManager().PushOnce(3f, OnTimeOverOut);
    }

    private void OnFreshGold(long goldVal)
    {
        if (null != m_labelGold)
        {
            m_labelGold.text = CMiscHelp.ToCacheFormat(goldVal);
        }
    }

    private void OnFreshScore(long scoreVal)
    {
        if (null != m_labelScore)
        {
            m_labelScore.text = CMiscHelp.ToCacheFormat(scoreVal);
        }
    }
    #endregion

    #region Update
    /// <summary>
    /// Enters a phase and resets only that phase's timers. Asking for the current phase does
    /// nothing, so a repeated ServerResult during a spin does not restart it. SlowRun resets
    /// m_speed to 1, the value Step_First accelerates from.
    /// </summary>
    private void SwitchCircleType(int circleType)
    {
        if (circleType == m_circleType)
        {
            return;
        }

        m_circleType = circleType;
        if (m_circleType == FruitCircleType.FruitCircleType_Idle)
        {
            m_timeLabor = 0f;
            m_idleType = FruitIdleType.IdleType_All;
        }
        else if (m_circleType == FruitCircleType.FruitCircleType_Showing)
        {
            m_timeLabor = 0f;
            m_timeLaborSub = 0f;
            m_showingStep = FruitShowingStep.Step_First;
            IHelp.GetSoundManager().PlayAudioWithTime(IHelp.GetResManager().GetAudioClip("Midi/FruitMachine/Run/2"), 40f, 0.05f);
        }
        else if (m_circleType == FruitCircleType.FruitCircleType_SlowRun)
        {
            m_timeLabor = 0f;
            m_speed = 1f;
            IHelp.GetSoundManager().PlayOnce(IHelp.GetResManager().GetAudioClip("Midi/FruitMachine/Run/1"));
        }
    }

    /// <summary>
    /// The total cost is the sum of every button's amount. For example, amounts 10, 0 and 20 give a
    /// cost of 30 and the array [10, 0, 20]. The balance check reads FruitGCash, not the label.
    /// </summary>
    private void OnClkStart(GameObject go)
    {
        if (m_bEnableClkFunc == false)
        {
            return;
        }

        //判断锁
        int nLock = IHelp.GetMainRole().GetNetProperty().GetInt("FruitLock", 0);
        if (nLock != 0)
        {
            return;
        }

        int nCostCurrency = 0;
        List<int> ticketArray = new List<int>();
        for (int i = 0; i < m_transItem.Count; ++i)
        {
            int nItemNum = m_transItem[i].m_BuyNum;
            ticketArray.Add(nItemNum);
            nCostCurrency += nItemNum;
        }
        if (nCostCurrency <= 0)
        {
            CMiscHelp.ShowMessageHint(CTextHelp.GetInstance().GetText("fruitZero"), true);
            return;
        }
        //查询是否金额足够
        else if (IHelp.GetMainRole().GetNetProperty().GetLong("FruitGCash", 0) < nCostCurrency)
        {
            CMiscHelp.ShowMessageHint(CTextHelp.GetInstance().GetText("fruitNotEnough"), true);
            return;
        }

        bool bSuccessCallServer = CFruitMachineCtrllor.GetInstance().CallServerRun(ticketArray);

        // Input is locked and the bet buttons disabled only if the request was sent. They come
        // back in Step_Result when the result page opens.
        if (bSuccessCallServer)
        {
            m_bEnableClkFunc = false;

            for (int i = 0; i < m_transItem.Count; ++i)
            {
                m_transItem[i].ShowBtnState(false);
            }
            // The slow run lasts until the server result switches to the showing phase.
            SwitchCircleType(FruitCircleType.FruitCircleType_SlowRun);
        }
    }

    private void OnClkCancel(GameObject go)
    {
        if (m_bEnableClkFunc == false)
        {
            return;
        }

        ResetBuy();
    }

    private void OnClkChange(GameObject go)
    {
        if (m_bEnableClkFunc == false)
        {
            return;
        }
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FruitMachineChoose);
    }

    /// <summary>
    /// Zeroes every bet and resets its label and look.
    /// </summary>
    private void ResetBuy()
    {
        for (int i = 0; i < m_transItem.Count; ++i)
        {
            m_transItem[i].Clear();
        }
    }
    #endregion

    #region Animation
    /// <summary>
    /// Fades the current pattern over 2 seconds. fStep runs from 0 to 1 as the timer goes from 0 to
    /// 2 seconds, and GetPingPong turns it into the alpha.
    /// </summary>
    private void OnUpdateCircleIdle()
    {
        m_timeLabor += Time.deltaTime;
        
        float fStep = 0.5f * Mathf.Clamp(m_timeLabor, 0f, 2f);
        float fShow = CMathHelp.GetPingPong(0f, 1f, fStep);
        if (m_idleType == FruitIdleType.IdleType_All)
        {
            for (int i = 0; i < m_fruitList.Count; ++i)
            {
                m_fruitList[i].ShowEffect(fShow);
            }
        }
        else if (FruitIdleType.IdleType_Vertical == m_idleType)
        {
            for (int i = 0; i < m_fruitList.Count; ++i)
            {
                // The index ranges in these patterns follow the ring order of m_fruitList; with
                // fewer cells the higher indices are never reached.
                if (i == 0 || (i >= 8 && i <= 11) || (i >= 19 && i <= 21))
                {
                    m_fruitList[i].ShowEffect(fShow);
                }
                else
                {
                    m_fruitList[i].HideEffect();
                }
            }
        }
        else if (FruitIdleType.IdleType_Horizontal == m_idleType)
        {
            for (int i = 0; i < m_fruitList.Count; ++i)
            {
                if ((i >= 0 && i <= 8) || (i >= 11 && i <= 19))
                {
                    m_fruitList[i].ShowEffect(fShow);
                }
                else
                {
                    m_fruitList[i].HideEffect();
                }
            }
        }
        else
        {
            for (int i = 0; i < m_fruitList.Count; ++i)
            {
                if (i % 2 == 0)
                {
                    m_fruitList[i].ShowEffect(fShow);
                }
                else
                {
                    m_fruitList[i].HideEffect();
                }
            }
        }

        if (m_timeLabor > 2f)
        {
            m_timeLabor = 0f;
            // Random.Range with int bounds excludes the upper bound, so the offset is 1 to 3 and
            // the next pattern always differs from the current one. For example, Horizontal (2)
            // plus 3 gives 5 % 4 = 1, which is Vertical.
            m_idleType = (m_idleType + UnityEngine.Random.Range(1, FruitIdleType.IdleType_MAX)) % FruitIdleType.IdleType_MAX;
        }
    }

    /// <summary>
    /// Slow run: a single light moves one cell per second. The position wraps at the cell count,
    /// and cell i is lit while the position lies strictly between i and i + 1. For example,
    /// position 5.4 lights cell 5 only.
    /// </summary>
    private void OnUpdateCircleRun()
    {
        m_timeLabor = (m_timeLabor + Time.deltaTime) % m_fruitList.Count;

        for (int i = 0; i < m_fruitList.Count; ++i)
        {
            float fShow = m_timeLabor - i;
            if (0f < fShow && 1f > fShow)
            {
                m_fruitList[i].ShowEffect(1f);
            }
            else
            {
                m_fruitList[i].HideEffect();
            }
        }
    }

    private void OnUpdateCircleShowing()
    {
        if (m_showingStep == FruitShowingStep.Step_First)
        {
            // Speed grows by 4 cells per second each second and is clamped to 1..16, so it reaches
            // the cap 3.75 seconds after starting from 1. The clamp also raises a negative value
            // left by an earlier Ending step back to 1.
            m_speed += 4f * Time.deltaTime;
            m_speed = Mathf.Clamp(m_speed, 1f, C_maxSpeed);
            m_timeLaborSub += m_speed * Time.deltaTime;
            // m_timeLaborSub is the total distance travelled; m_timeLabor is the head position on
            // the ring.
            m_timeLabor = m_timeLaborSub % m_fruitList.Count;

            for (int i = 0; i < m_fruitList.Count; ++i)
            {
                float fShow = m_timeLabor - i;
                float fShow2 = m_timeLabor + m_fruitList.Count - i;
                // The head cell and the cells up to four behind it get alpha 0.25 * (4 -
                // distance). Cells past the head in index order are measured across the wrap
                // through fShow2. For example, with 24 cells and the head at 1.5, cell 0 gets
                // 0.625 and cell 23 (fShow2 = 2.5) gets 0.375.
                if (0f <= fShow && 4f > fShow)
                {
                    float fVal = 0.25f * (4f - fShow);
                    m_fruitList[i].ShowEffect(fVal);
                }
                else if (4f > fShow2)
                {
                    float fVal = 0.25f * (4f - fShow2);
                    m_fruitList[i].ShowEffect(fVal);
                }
                else
                {
                    m_fruitList[i].HideEffect();
                }
            }

            // After 2.5 laps, a deceleration is planned so the head stops exactly on firstIssue.
            if (m_timeLaborSub > 2.5f * m_fruitList.Count)
            {
                m_showingStep = FruitShowingStep.Step_Ending;

                CFruitMachineCtrllor.CFruitIssueResult fruitResult = CFruitMachineCtrllor.GetInstance().GetFruitIssueResult();
                int nIssueIndex = fruitResult.firstIssue;
                // Takes the distance forward to the winning cell plus one lap. If that is under
                // 0.3 of a lap, another lap is added, which keeps a minimum stopping distance.
                float fEndPos = nIssueIndex + m_fruitList.Count - m_timeLabor;
                if (fEndPos < 0.3f * m_fruitList.Count)
                {
                    fEndPos += m_fruitList.Count;
                }
                // Slowing uniformly from speed v to 0 over distance d takes 2d / v seconds at
                // deceleration -v / t. For example, speed 16, head at 10.2 of 24 cells and
                // firstIssue 3 give distance 16.8, time 2.1 s and deceleration about -7.62.
                m_leftTime = 2f * fEndPos / m_speed;
                m_speed = -m_speed / m_leftTime;
                // From here m_timeLaborSub counts seconds of deceleration, while m_timeLabor stays
                // at the start position.
                m_timeLaborSub = 0f;

                IHelp.GetSoundManager().StopAllMidi();
                IHelp.GetSoundManager().PlayOnce(IHelp.GetResManager().GetAudioClip("Midi/FruitMachine/Run/3"));
            }
        }
        else if (m_showingStep == FruitShowingStep.Step_Ending)
        {
            float fShowItem = 0f;
            m_timeLaborSub += Time.deltaTime;
            bool bEnd = false;
            // Once the planned time is used up, the head is set exactly to firstIssue, removing
            // any rounding drift.
            if (m_leftTime <= m_timeLaborSub)
            {
                bEnd = true;
                CFruitMachineCtrllor.CFruitIssueResult fruitResult = CFruitMachineCtrllor.GetInstance().GetFruitIssueResult();
                fShowItem = fruitResult.firstIssue;
            }
            else
            {
                // Position under uniform deceleration, starting from C_maxSpeed. With the example
                // above, at 2.1 s it is 10.2 + 33.6 - 16.8 = 27.0, which wraps to 3.0, the
                // firstIssue.
                fShowItem = m_timeLabor + C_maxSpeed * m_timeLaborSub + 0.5f * m_speed * m_timeLaborSub * m_timeLaborSub;
                fShowItem %= m_fruitList.Count;
            }

            for (int i = 0; i < m_fruitList.Count; ++i)
            {
                float fShow = fShowItem - i;
                // A single cell is lit, brighter the closer the head is to its start. The -0.001
                // tolerance lets a position just below an index still light that cell.
                if (-0.001f <= fShow && 1f > fShow)
                {
                    m_fruitList[i].ShowEffect(1f - fShow);
                }
                else
                {
                    m_fruitList[i].HideEffect();
                }
            }

            if (bEnd)
            {
                m_showingStep = FruitShowingStep.Step_Result;
                m_timeLabor = 0f;
                // -1 marks that the result page has not been opened yet for this run.
                m_timeLaborSub = -1f;
            }
        }
        else
        {
            m_timeLabor += Time.deltaTime;

            // During the first second the winning cells flash twice: the timer mod 0.5 runs from 0
            // to 0.5 twice and is doubled to 0..1 for GetPingPong. After that no cell is updated
            // until idle resumes, so the lights keep their last state.
            if (m_timeLabor <= 1f)
            {
                float fShow = CMathHelp.GetPingPong(1f, 0f, 2f * (m_timeLabor % 0.5f));

                CFruitMachineCtrllor.CFruitIssueResult fruitResult = CFruitMachineCtrllor.GetInstance().GetFruitIssueResult();
                bool[] resultArray = fruitResult.resultArray;
                for (int i = 0; i < m_fruitList.Count; ++i)
                {
                    // Cells past the end of resultArray count as not winning.
                    if (i < resultArray.Length && resultArray[i])
                    {
                        m_fruitList[i].ShowEffect(fShow);
                    }
                    else
                    {
                        m_fruitList[i].HideEffect();
                    }
                }
            }
            else
            {
                // Runs once per run, because the -1 marker is replaced by 0 here.
                if (m_timeLaborSub < -0.5f)
                {
                    m_timeLaborSub = 0f;

                    CFruitMachineCtrllor.CFruitIssueResult fruitResult = CFruitMachineCtrllor.GetInstance().GetFruitIssueResult();
                    // Input and bet buttons come back before the result page opens.
                    m_bEnableClkFunc = true;

                    for (int i = 0; i < m_transItem.Count; ++i)
                    {
                        m_transItem[i].ShowBtnState(true);
                    }
                    IHelp.GetSoundManager().StopAllMidi();
                    // A win with showType 1 plays gameWin, and any other showType plays crazyWin;
                    // a result with no gold plays the lost sound.
                    if (0 < fruitResult.resultGold)
                    {
                        if (1 == fruitResult.showType)
                        {
                            IHelp.GetSoundManager().PlayOnce(IHelp.GetResManager().GetAudioClip("Midi/FruitMachine/Result/gameWin"));
                        }
                        else
                        {
                            IHelp.GetSoundManager().PlayOnce(IHelp.GetResManager().GetAudioClip("Midi/FruitMachine/Result/crazyWin"));
                        }
                    }
                    else
                    {
                        IHelp.GetSoundManager().PlayOnce(IHelp.GetResManager().GetAudioClip("Midi/FruitMachine/Result/lost"));
                    }
                    
                    CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FruitMachineResult);
                }

                // Idle resumes 6 seconds after the stop, whether or not the result page is still
                // open.
                if (m_timeLabor >= 6f)
                {
                    SwitchCircleType(FruitCircleType.FruitCircleType_Idle);
                }
            }
        }
    }

    private void OnUpdateCircleStop()
    {
    }
    #endregion

    /// <summary>
    /// One bet button made of the total label, the clickable btn child and the press/default
    /// visuals. Each click adds the active ticket's value to m_BuyNum, which OnClkStart sums and
    /// sends. Clear resets the amount, and Destroy removes the click handlers the constructor
    /// added.
    /// </summary>
    private class CBtnItemData
    {
        private Transform m_btnMain = null;
        private UILabel m_btnTextShow = null;
        private bool m_attachedBtnMsg = false;
        private GameObject m_btnOrg = null;
        private Transform m_btnPress = null;
        private Transform m_btnDefault = null;

        /// <summary>
        /// Bet amount: the sum of the ticket values clicked. It is not reset after a run.
        /// </summary>
        public int m_BuyNum = 0;

        public CBtnItemData(Transform root)
        {
            m_btnMain = root;
            m_btnOrg = null;
            m_BuyNum = 0;
            m_attachedBtnMsg = false;

            Transform transTmp = root.Find("total");
            m_btnTextShow = transTmp != null ? transTmp.GetComponent<UILabel>() : null;

            transTmp = root.Find("btn");
            if (transTmp != null)
            {
                m_btnOrg = transTmp.gameObject;
                m_attachedBtnMsg = true;
                UIEventListener.Get(transTmp.gameObject).onClick += OnClkBtnBuy;
                UIEventListener.Get(transTmp.gameObject).onPress += OnBtnPress;
            }

            m_btnPress = root.Find("press");
            m_btnDefault = root.Find("default");

            // Starts in the unpressed look.
            CMiscHelp.SetActive(m_btnDefault, true);
            CMiscHelp.SetActive(m_btnPress, false);
        }

        public void Clear()
        {
            m_BuyNum = 0;
            if (null != m_btnTextShow)
            {
                m_btnTextShow.text = "0";
            }

            CMiscHelp.SetActive(m_btnDefault, true);
            CMiscHelp.SetActive(m_btnPress, false);
        }

        public void ShowBtnState(bool bEnable)
        {
            // Enables or disables clicks by switching the button's collider; a missing btn child
            // or collider leaves nothing to change.
            BoxCollider btnCollider = m_btnOrg != null ? m_btnOrg.GetComponent<BoxCollider>() : null;
            if (null != btnCollider)
            {
                btnCollider.enabled = bEnable;
            }
        }

        private void OnBtnPress(GameObject go, bool state)
        {
            CMiscHelp.SetActive(m_btnDefault, !state);
            CMiscHelp.SetActive(m_btnPress, state);            
        }

        private void OnClkBtnBuy(GameObject go)
        {
            int nTicketID = CFruitMachineCtrllor.GetInstance().GetActiveTickID().Data;

            // Uses the ticket active at click time; for example, three clicks with a ticket worth
            // 100 give 300.
            int nBuyCount = CFruitMachineCtrllor.GetTickValue(nTicketID);
            m_BuyNum += nBuyCount;
            if (null != m_btnTextShow)
            {
                m_btnTextShow.text = CMiscHelp.ToCacheFormatFull(m_BuyNum);
            }
        }

        public void Destroy()
        {
            // Only handlers that were attached are removed, and clearing the flag keeps them from
            // being removed twice.
            if (m_attachedBtnMsg && null != m_btnOrg)
            {
                m_attachedBtnMsg = false;
                UIEventListener.Get(m_btnOrg).onClick -= OnClkBtnBuy;
                UIEventListener.Get(m_btnOrg).onPress -= OnBtnPress;
            }            
        }
    }
}
