/*
 * Runs a 14-slot lottery wheel page. It binds the page's buttons and fills prices, luck,
 * countdowns and reward boxes from the CLotteryNew singleton, then animates the draw. Update polls
 * the singleton's state every frame. Buttons act only in Waiting, where a purchase checks the
 * bound-diamond balance and sends the draw request. When the state turns to WheelAnimBegin, the
 * wheel spins towards each returned slot id in turn: it speeds up, slows to a stop on the target,
 * and flashes the winner for a second. WheelStopCallback then either starts the next spin or
 * publishes the results. A 10-second timeout per spin forces the wheel to end.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

/// <summary>
/// 描述：幻兽乐园抽卡场景
/// </summary>
public class ScenePersonalWndLottery : IMonoBase
{
    /// <summary>
    /// Top wheel speed in slots per second. Acceleration is clamped to it, and deceleration always
    /// starts from it.
    /// </summary>
    const float C_maxSpeed = 26.0f;
    private GameObject m_uiRoot;
    /// <summary>
    /// One widget per wheel slot, 14 in all. Server slot ids are 1-based, so id n maps to index
    /// n-1.
    /// </summary>
    private uiLotteryItem[] m_uiLotteryItemArr;
    private UILabel m_ResetTimeLabel;
    private UILabel m_shopName;   //商店的名字
    /*m_LotteryCount   没次祈愿获得的积分*/
    private UILabel m_luckValue;
    /// <summary>
    /// Luck bar; its fillAmount is the luck value divided by 200, so 50 gives 0.25.
    /// </summary>
    private UISprite m_baoshi;  //  luy占比
    private UILabel m_onePriceText;  //  一个
    private UILabel m_fivePriceText;  // 五个
    private Transform m_luckParticle;   // 中奖物品之间的特效
    private Transform[] m_costIcon;    // 选择消耗钻石
    private UISprite[] m_costSprite;
    private uiLotteryResult m_resultWnd;
    private uiLotteryAward m_AwardWnd;
    private UILabel m_LotteryCount;
    private uiBoxItem[] m_baoxiang;
    /// <summary>
    /// Milliseconds left on the five-draw discount. OnRefreshAwardList sets it from seconds × 1000,
    /// and OnUpdateTime counts it down by frame time.
    /// </summary>
    private long m_actrestTime;         //活动打折剩余时间
    private UILabel m_resttimeshow;         //活动打折剩余时间文本显示
    private UILabel m_fivediscountShow;         //五次打折显示
    private UISprite m_redsprite;
    /// <summary>
    /// Milliseconds until the wheel resets. When it reaches zero, OnUpdateTime asks the server for
    /// fresh jackpot data.
    /// </summary>
    private long m_leftTime;         //重置幻兽界面时间
    /// <summary>
    /// Meaning depends on the spin phase. While accelerating it is the wheel position in slots, in
    /// [0, 14). While decelerating it holds the position where braking began. While flashing it is
    /// the seconds spent flashing.
    /// </summary>
    float m_timeLabor = 0;
    /// <summary>
    /// While accelerating, the total distance in slots since the spin began (not wrapped). While
    /// decelerating, seconds since braking began. After the flash it is set to the result slot so
    /// the next spin starts there.
    /// </summary>
    float m_timeLaborSub = 0;
    /// <summary>
    /// Duration in seconds of the deceleration phase, chosen so the wheel stops exactly on the
    /// target.
    /// </summary>
    private float m_timeRun = 0;//跑的总时间
    /// <summary>
    /// Acceleration phase: current speed in slots per second. Deceleration phase: the (negative)
    /// deceleration in slots per second squared.
    /// </summary>
    private float m_speed = 0;//

    /// <summary>
    /// Draw count, 1 or 5. Set by the button before RequestLotteryResult and read again when the
    /// purchase is confirmed.
    /// </summary>
    private int m_looteryNum;
    /// <summary>
    /// Index into the result's slot-id list for the spin in progress. Zero for the first spin of a
    /// draw.
    /// </summary>
    private int m_count;
    /// <summary>
    /// Ensures the automatic refresh in OnUpdateTime is sent once. Only OnPageInit clears it, so it
    /// fires once per page init.
    /// </summary>
    private bool m_isRequest;       //只请求一次
    /// <summary>
    /// Interval passed to WheelStart. The speed-based animation below does not read it.
    /// </summary>
    private float fIntervalTime = 0.3f;

    #region 滚动
    //是否在转动
    private bool m_bRunning;
    //当前选中
    private int m_nCurIndex = -1;
    //目标选中
    private int m_nTarIndex = -1;
    //设置选中时间
    private float m_fTime = 0;
    //转动间隔
    private float m_fInterval = 0;
    // 速度上涨阶段 0；减速阶段 1；选中闪烁阶段 2
    private int m_lottery_section = 0;

    //选中回调
    public delegate void OnRouletteEndCallBack();
    /// <summary>
    /// Called from the flash phase once the winner has been shown for a second. It is always
    /// WheelStopCallback here.
    /// </summary>
    private OnRouletteEndCallBack m_callback = null;
    /// <summary>
    /// Index of the slot the current spin stops on. Copied from m_nTarIndex when braking begins.
    /// </summary>
    private int m_result = 0;
    #endregion
    
    /// <summary>
    /// Resets the spin state, registers this page for per-frame updates, looks up every widget by
    /// its path under this transform, and binds the buttons. A missing path makes the Find or
    /// GetComponent chain fail at this point.
    /// </summary>
    public override void OnPageInit()
    {
        m_bRunning = false;
        m_isRequest = false;
        m_nCurIndex = -1;
        m_nTarIndex = -1;
        m_fTime = 0;
        m_fInterval = 0;
        m_leftTime = 0;
        m_timeRun = 0;
        m_timeLabor = 0;
        m_lottery_section = 0;

        // Registration with the frame manager, under this frame type, is what makes Update below
        // run every frame.
        CMonoManager.AddFrame(FRAME_TYPE.P_R_C_S, this);
        m_uiRoot = transform.Find("uiRootMin").gameObject;
        m_uiLotteryItemArr = new uiLotteryItem[14];
        m_uiLotteryItemArr[0] = transform.Find("uiRootMin/left/BAO/item1").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[1] = transform.Find("uiRootMin/left/BAO/item2").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[2] = transform.Find("uiRootMin/left/BAO/item3").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[3] = transform.Find("uiRootMin/left/BAO/item4").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[4] = transform.Find("uiRootMin/left/BAO/item5").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[5] = transform.Find("uiRootMin/left/BAO/item6").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[6] = transform.Find("uiRootMin/left/BAO/item7").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[7] = transform.Find("uiRootMin/left/BAO/item8").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[8] = transform.Find("uiRootMin/left/BAO/item9").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[9] = transform.Find("uiRootMin/left/BAO/item10").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[10] = transform.Find("uiRootMin/left/BAO/item11").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[11] = transform.Find("uiRootMin/left/BAO/item12").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[12] = transform.Find("uiRootMin/left/BAO/item13").GetComponent<uiLotteryItem>();
        m_uiLotteryItemArr[13] = transform.Find("uiRootMin/left/BAO/item14").GetComponent<uiLotteryItem>();
        m_ResetTimeLabel = transform.Find("uiRootMin/left/DJS/text 2").GetComponent<UILabel>();
        m_costIcon = new Transform[2];
        m_costIcon[0] = transform.Find("uiRootMin/left/BUTTON 3/bg 4");
        m_costIcon[1] = transform.Find("uiRootMin/left/BUTTON 4/bg 4");
        m_costSprite = new UISprite[2];
        m_costSprite[0] = transform.Find("uiRootMin/left/middle/BUTTON 1/bg 4").GetComponent<UISprite>();
        m_costSprite[1] = transform.Find("uiRootMin/left/middle/BUTTON 2/bg 4").GetComponent<UISprite>();
        m_shopName = transform.Find("uiRootMin/left/SJSC/text 2").GetComponent<UILabel>();
        m_luckValue = transform.Find("uiRootMin/left/middle/text").GetComponent<UILabel>();
        m_baoshi = transform.Find("uiRootMin/left/middle/BAOSHI/bg 3").GetComponent<UISprite>();
        m_onePriceText = transform.Find("uiRootMin/left/middle/BUTTON 1/text 2").GetComponent<UILabel>();
        m_fivePriceText = transform.Find("uiRootMin/left/middle/BUTTON 2/text 2").GetComponent<UILabel>();
        m_resultWnd = transform.Find("uiRootMin/result").GetComponent<uiLotteryResult>();
        m_AwardWnd = transform.Find("uiRootMin/reward").GetComponent<uiLotteryAward>();
        m_luckParticle = transform.Find("uiRootMin/left/middle/BAOSHI/1088");
        m_LotteryCount = transform.Find("uiRootMin/right/EWJL/text 5").GetComponent<UILabel>();
        m_resttimeshow = transform.Find("uiRootMin/left/middle/text 2").GetComponent<UILabel>();
        m_fivediscountShow = transform.Find("uiRootMin/left/middle/BUTTON 2/ownName 1").GetComponent<UILabel>();
        m_redsprite = transform.Find("uiRootMin/left/middle/BUTTON 2/bg 5").GetComponent<UISprite>();
        // The particle between winners is hidden until a draw begins in OnDoLottery.
        CMiscHelp.SetActive(m_luckParticle, false);
        m_baoxiang = new uiBoxItem[5];
        m_baoxiang[0] = transform.Find("uiRootMin/right/baoxiang/1").GetComponent<uiBoxItem>();
        m_baoxiang[1] = transform.Find("uiRootMin/right/baoxiang/2").GetComponent<uiBoxItem>();
        m_baoxiang[2] = transform.Find("uiRootMin/right/baoxiang/3").GetComponent<uiBoxItem>();
        m_baoxiang[3] = transform.Find("uiRootMin/right/baoxiang/4").GetComponent<uiBoxItem>();
        m_baoxiang[4] = transform.Find("uiRootMin/right/baoxiang/5").GetComponent<uiBoxItem>();
        // All five reward boxes share one handler. OnbaoxiangClick tells them apart by comparing
        // the clicked object with each path.
        BindBtnClk("uiRootMin/right/baoxiang/1", OnbaoxiangClick);
        BindBtnClk("uiRootMin/right/baoxiang/2", OnbaoxiangClick);
        BindBtnClk("uiRootMin/right/baoxiang/3", OnbaoxiangClick);
        BindBtnClk("uiRootMin/right/baoxiang/4", OnbaoxiangClick);
        BindBtnClk("uiRootMin/right/baoxiang/5", OnbaoxiangClick);
        BindBtnClk("uiRootMin/left/middle/BUTTON 1", OnClotteryOne);
        BindBtnClk("uiRootMin/left/middle/BUTTON 2", OnClooteryFive);
        BindBtnClk("uiRootMin/left/middle/BUTTON", OnClkHelp);
        BindBtnClk("uiRootMin/left/BUTTON 3", OnClkBindDiamond);
        BindBtnClk("uiRootMin/left/BUTTON 4", OnClkDiamond);
        BindBtnClk("uiRootBoth/bg", OnClkClose);
        BindBtnClk("uiRootMin/left/SJSC", OnClkShuijin);
    }

    //购买一个物品 
    private void OnClotteryOne(GameObject go)
    {
        // Like most handlers here, it ignores clicks unless the lottery is Waiting, so a draw
        // cannot be requested while a spin or its result is in progress.
        if (CLotteryNew.GetInstance().curState != CLotteryNew.enumLotteryState.enumLotteryState_Waiting) { return; }
        m_looteryNum = 1;
        RequestLotteryResult();
    }
    //一次性购买5个物品
    private void OnClooteryFive(GameObject go)
    {
        if (CLotteryNew.GetInstance().curState != CLotteryNew.enumLotteryState.enumLotteryState_Waiting) { return; }
        m_looteryNum = 5;
        RequestLotteryResult();
    }
    //抽奖帮助
    private void OnClkHelp(GameObject go)
    {
        if (CLotteryNew.GetInstance().curState != CLotteryNew.enumLotteryState.enumLotteryState_Waiting) { return; }
        PageTipsManager.GetInstance().ShowTipWnd(enumPersonPage.PersonPage_Indiana);
    }
    //绑钻显示
    private void OnClkBindDiamond(GameObject go)
    {
        // Switching to bound diamonds shows that option's marker and icons and stores the cost
        // type on the singleton. If data for that type is already cached, the page redraws at
        // once; either way, fresh jackpot data is requested.
        if (CLotteryNew.GetInstance().curState != CLotteryNew.enumLotteryState.enumLotteryState_Waiting) { return; }
        CMiscHelp.SetActive(m_costIcon[0], true);
        CMiscHelp.SetActive(m_costIcon[1], false);
        m_costSprite[0].spriteName = "bangzuan";
        m_costSprite[1].spriteName = "bangzuan";
        CLotteryNew.GetInstance().costType = CLotteryNew.enumLotteryCostType.enumLotteryCostType_BindDiammond;
        // getLotteryData returns null until data for this cost type has arrived. The redraw is
        // then left to the _isUpdata check in Update.
        if (CLotteryNew.GetInstance().getLotteryData((int)(CLotteryNew.GetInstance().costType)) != null)
        {
            OnRefreshAwardList();
        }
        CLotteryNew.GetInstance().RequestJackpotData((int)(CLotteryNew.GetInstance().costType));
    }
    //钻石显示
    private void OnClkDiamond(GameObject go)
    {
        // The diamond version of OnClkBindDiamond, with the two markers swapped and the diamond
        // icon.
        if (CLotteryNew.GetInstance().curState != CLotteryNew.enumLotteryState.enumLotteryState_Waiting) { return; }
        CMiscHelp.SetActive(m_costIcon[1], true);
        CMiscHelp.SetActive(m_costIcon[0], false);
        m_costSprite[0].spriteName = "lezuan";
        m_costSprite[1].spriteName = "lezuan";
        CLotteryNew.GetInstance().costType = CLotteryNew.enumLotteryCostType.enumLotteryCostType_Diamond;
        if (CLotteryNew.GetInstance().getLotteryData((int)(CLotteryNew.GetInstance().costType)) != null)
        {
            OnRefreshAwardList();
        }
        CLotteryNew.GetInstance().RequestJackpotData((int)(CLotteryNew.GetInstance().costType));
    }
    //关闭按钮
    private void OnClkClose(GameObject go)
    {
        // Closing is refused only in states that compare greater than WheelAnimEnd in the state
        // enum. States that compare lower, including Waiting, allow it.
        if (CLotteryNew.GetInstance().curState > CLotteryNew.enumLotteryState.enumLotteryState_WheelAnimEnd)
        {
            return;
        }
        Camera uiCammera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != uiCammera)
        {
            // Leaves the page by messaging the UI camera's object. DontRequireReceiver keeps it
            // from logging an error when nothing handles the message.
            uiCammera.gameObject.SendMessage("Return2MainPage", SendMessageOptions.DontRequireReceiver);
        }
    }
    //奖券兑换
    private void OnClkShuijin(GameObject go)
    {
        if (CLotteryNew.GetInstance().curState != CLotteryNew.enumLotteryState.enumLotteryState_Waiting) { return; }
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_LotteryShop);
    }
    private void OnbaoxiangClick(GameObject go)
    {
        if (CLotteryNew.GetInstance().curState != CLotteryNew.enumLotteryState.enumLotteryState_Waiting) { return; }
        // The award window is reset before each lookup. If the clicked box has no matching reward
        // entry, it stays hidden.
        m_AwardWnd.Init();
        //宝箱1
        if (go == transform.Find("uiRootMin/right/baoxiang/1").gameObject)
        {
            // Box n shows reward entry n-1, but only when the list is long enough. With three
            // rewards, boxes 4 and 5 do nothing.
            if (CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList.Count > 0)
            {
                m_AwardWnd.SetData(CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList[0]);
                CMiscHelp.SetActive(m_AwardWnd, true);
            }
        }
        else if (go == transform.Find("uiRootMin/right/baoxiang/2").gameObject)
        {
            if (CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList.Count > 1)
            {
                m_AwardWnd.SetData(CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList[1]);
                CMiscHelp.SetActive(m_AwardWnd, true);
            }
        }
        else if (go == transform.Find("uiRootMin/right/baoxiang/3").gameObject)
        {
            if (CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList.Count > 2)
            {
                m_AwardWnd.SetData(CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList[2]);
                CMiscHelp.SetActive(m_AwardWnd, true);
            }
        }
        else if (go == transform.Find("uiRootMin/right/baoxiang/4").gameObject)
        {
            if (CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList.Count > 3)
            {
                m_AwardWnd.SetData(CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList[3]);
                CMiscHelp.SetActive(m_AwardWnd, true);
            }
        }
        else if (go == transform.Find("uiRootMin/right/baoxiang/5").gameObject)
        {
            if (CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList.Count > 4)
            {
                m_AwardWnd.SetData(CLotteryNew.GetInstance().GetCurLotteryData()._rewardData._rewardList[4]);
                CMiscHelp.SetActive(m_AwardWnd, true);
            }
        }
    }
    /// <summary>
    /// Each time the page is shown, it shows the diamond icons and marker, fades the root in, and
    /// reports this page to the signs manager.
    /// </summary>
    public override void OnPageShow()
    {
        CMiscHelp.SetAvatarVisible(false);
        CMiscHelp.SetActive(m_costIcon[1], true);
        CMiscHelp.SetActive(m_costIcon[0], false);
        m_costSprite[0].spriteName = "lezuan";
        m_costSprite[1].spriteName = "lezuan";
        CMiscHelp.PlayUIFadeInAnim(m_uiRoot);
        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_Indiana);
    }
    /// <summary>
    /// Clears the singleton's lottery data and resumes the effect windows that RequestLotteryResult
    /// and WheelStopCallback paused, then fades out.
    /// </summary>
    public override void OnPageHide()
    {
        CLotteryNew.GetInstance().InitLotteryData();
        CEffectWndManager.GetInstance().Resume();
        CMiscHelp.PlayUIFadeOutAnim(m_uiRoot,enumPersonPage.PersonPage_Indiana);
    }
    public override void Update()
    {
        // Redraws once per incoming data update. The _isUpdata flag is cleared here, so one update
        // gives one redraw. CLottery.CheckLotteryState must also pass.
        if (CLotteryNew.GetInstance().GetCurLotteryData()._isUpdata && CLottery.GetInstance().CheckLotteryState())
        {
            CLotteryNew.GetInstance().GetCurLotteryData()._isUpdata = false;
            OnRefreshAwardList();
        }
        // Order per frame: advance the wheel, advance the countdowns, then rewrite the five-draw
        // price so the discount reflects the current m_actrestTime.
        OnDoLottery();
        OnUpdateTime();
        // Bound diamonds use _bfiveDiscount and diamonds use _lfiveDiscount. Both are in tenths,
        // so 10 means full price and no discount is shown.
        if (CLotteryNew.GetInstance().costType == CLotteryNew.enumLotteryCostType.enumLotteryCostType_BindDiammond)
        {
            if (CLotteryNew.GetInstance().GetCurLotteryData()._bfiveDiscount == 10)
            {
                m_fivediscountShow.gameObject.SetActive(false);
                m_redsprite.gameObject.SetActive(false);
                m_resttimeshow.gameObject.SetActive(false);
                m_fivePriceText.text = string.Format(CTextHelp.GetInstance().GetText("fivePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice);
            }
            else
            {
                // The discount applies only while its timer runs. After it expires the plain
                // five-draw price is shown again, even if the discount value is below 10.
                if (m_actrestTime > 0)
                {
                    m_resttimeshow.gameObject.SetActive(true);
                    m_fivediscountShow.gameObject.SetActive(true);
                    m_redsprite.gameObject.SetActive(true);
                    // Simplified Chinese shows the raw tenths value. Other languages get value ×
                    // 10 with a percent sign, so 8 is shown as "80%".
                    if (0 == string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()))
                    {
                        m_fivediscountShow.text = string.Format(CTextHelp.GetInstance().GetText("discount_show"), CLotteryNew.GetInstance().GetCurLotteryData()._bfiveDiscount);
                    }
                    else
                    {
                        m_fivediscountShow.text = string.Format(CTextHelp.GetInstance().GetText("discount_show"), CLotteryNew.GetInstance().GetCurLotteryData()._bfiveDiscount * 10 + "%");
                    }
                    // Discounted price = price × tenths × 0.1. For a five-draw price of 500 and a
                    // discount of 8, that is 500 × 8 × 0.1 = 400.
                    m_fivePriceText.text = string.Format(CTextHelp.GetInstance().GetText("fivePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice * CLotteryNew.GetInstance().GetCurLotteryData()._bfiveDiscount * 0.1);
                }
                else
                {
                    m_fivediscountShow.gameObject.SetActive(false);
                    m_redsprite.gameObject.SetActive(false);
                    m_fivePriceText.text = string.Format(CTextHelp.GetInstance().GetText("fivePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice);
                }
            }
        }
        else
        {
            // Same display rules as the bound-diamond branch, using the diamond discount field.
            if (CLotteryNew.GetInstance().GetCurLotteryData()._lfiveDiscount == 10)
            {
                m_fivediscountShow.gameObject.SetActive(false);
                m_redsprite.gameObject.SetActive(false);
                m_resttimeshow.gameObject.SetActive(false);
                m_fivePriceText.text = string.Format(CTextHelp.GetInstance().GetText("fivePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice);
            }
            else
            {
                if (m_actrestTime > 0)
                {
                    m_resttimeshow.gameObject.SetActive(true);
                    m_fivediscountShow.gameObject.SetActive(true);
                    m_redsprite.gameObject.SetActive(true);
                    if (0 == string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()))
                    {
                        m_fivediscountShow.text = string.Format(CTextHelp.GetInstance().GetText("discount_show"), CLotteryNew.GetInstance().GetCurLotteryData()._lfiveDiscount);
                    }
                    else
                    {
                        m_fivediscountShow.text = string.Format(CTextHelp.GetInstance().GetText("discount_show"), CLotteryNew.GetInstance().GetCurLotteryData()._lfiveDiscount * 10 + "%");
                    }
                    m_fivePriceText.text = string.Format(CTextHelp.GetInstance().GetText("fivePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice * CLotteryNew.GetInstance().GetCurLotteryData()._lfiveDiscount * 0.1);
                }
                else
                {
                    m_fivediscountShow.gameObject.SetActive(false);
                    m_redsprite.gameObject.SetActive(false);
                    m_fivePriceText.text = string.Format(CTextHelp.GetInstance().GetText("fivePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the page from the cached data for the current cost type: slots, reward boxes, both
    /// timers, luck bar and labels, and both prices. The five-draw price written here is
    /// undiscounted. Update rewrites it on the next frame when a discount is active.
    /// </summary>
    private void OnRefreshAwardList()
    {
        CLotteryNew.CItemData itemData = null;
        for (int count = 0; count < m_uiLotteryItemArr.Length; count++)
        {
            // Items are fetched by 1-based slot id. A null item leaves that slot's widget as it
            // was.
            itemData = CLotteryNew.GetInstance().GetItemData((int)(CLotteryNew.GetInstance().costType), count + 1);
            if (itemData != null)
            {
                m_uiLotteryItemArr[count].SetData(itemData);
            }
        }
        OnRefreshBaoxiangData();
        // Server times are in seconds; both timers run in milliseconds so OnUpdateTime can
        // subtract frame time. The discount multiplies by a long literal, so its product is
        // computed as long.
        m_leftTime = CLotteryNew.GetInstance().GetCurLotteryData()._lastTime * 1000;
        m_actrestTime = CLotteryNew.GetInstance().GetCurLotteryData()._actrestTime * 1000L;        
        m_baoshi.fillAmount = CLotteryNew.GetInstance().GetCurLotteryData()._luckValue / 200.0f;
        m_LotteryCount.text = string.Format(CTextHelp.GetInstance().GetText("LotteryCount"), CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount);        
        m_luckValue.text = string.Format(CTextHelp.GetInstance().GetText("curLuckValue"), CLotteryNew.GetInstance().GetCurLotteryData()._luckValue);
        m_onePriceText.text = string.Format(CTextHelp.GetInstance().GetText("onePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._onePrice);
        m_fivePriceText.text = string.Format(CTextHelp.GetInstance().GetText("fivePriceText"), CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice);
    }
    /// <summary>
    /// Marks the slots the player already owns from the last draw result. Does nothing before any
    /// result exists.
    /// </summary>
    private void OnRefreshOwnList()
    {
        CLotteryNew.CLotteryResultData resultData = CLotteryNew.GetInstance().GetLotteryResult();
        if (resultData == null)
        {
            return;
        }
        for (int col = 0; col < resultData._ownNum; ++col)
        {
            // Owned ids are 1-based like slot ids. Ids at or above 15 are skipped. An id of 0 or
            // below gives a negative index and is not guarded.
            int id = resultData._ownBardidList[col] - 1;
            if (id < m_uiLotteryItemArr.Length)
            {
                m_uiLotteryItemArr[id].SetOwnState(true);
            }
        }
    }

    /// <summary>
    /// Gives reward entry i to box i. The list may hold at most five entries, the number of box
    /// widgets.
    /// </summary>
    private void OnRefreshBaoxiangData()
    {
        CLotteryNew.CumulativeReward reward = CLotteryNew.GetInstance().GetCurLotteryData()._rewardData;
        for (int count = 0; count < reward._rewardList.Count; count++)
        {
            m_baoxiang[count].SetData(reward._rewardList[count]);            
        }
    }
    /// <summary>
    /// Runs the wheel from the singleton's state. Begin starts the first spin, Running animates one
    /// frame, and End finishes. Other states do nothing.
    /// </summary>
    private void OnDoLottery()
    {
        switch (CLotteryNew.GetInstance().curState)
        {
            case CLotteryNew.enumLotteryState.enumLotteryState_WheelAnimBegin:
                // Each spin gets a 10-second timeout that forces WheelEnd. WheelStopCallback
                // rearms it for each later spin, and WheelEnd cancels it.
                IHelp.GetEventManager().PushOnce(10.0f, OnTimeOutProc);
                CMiscHelp.SetActive(m_luckParticle, true);
                CLotteryNew.GetInstance().WheelRunning();
                m_count = 0;
                // Resetting the accumulated distance makes the first spin of a draw accelerate for
                // the full 2.5 laps before it can brake.
                m_timeLaborSub = 0;
                // Targets are the 1-based slot ids in _baridList. This first call uses entry 0.
                WheelStart(fIntervalTime, CLotteryNew.GetInstance().GetLotteryResult()._baridList[m_count], WheelStopCallback);                  
                break;
            case CLotteryNew.enumLotteryState.enumLotteryState_WheelAnimRunning:
                OnUpdateCircleShowing();
                break;
            case CLotteryNew.enumLotteryState.enumLotteryState_WheelAnimEnd:
                WheelEnd();
                break;
            default: 
                break;
        }
    }
    /// <summary>
    /// Timeout handler from the event manager. Whatever the animation phase, it ends the wheel.
    /// </summary>
    private void OnTimeOutProc(bool firstCall, float fTimeDelta, int userData)
    {
        WheelEnd();
    }

    /// <summary>
    /// Counts down the reset and discount timers by frame time and formats them as days, hours,
    /// minutes and seconds.
    /// </summary>
    private void OnUpdateTime()
    {
        if (m_ResetTimeLabel == null)
            return;

        // When the reset timer has run out, it requests new jackpot data once, and only while
        // Waiting. It returns early, so the discount countdown also pauses until
        // OnRefreshAwardList sets new timers.
        if (m_leftTime <= 0)
        {
            if(false == m_isRequest && CLotteryNew.GetInstance().curState == CLotteryNew.enumLotteryState.enumLotteryState_Waiting)
            {
                CLotteryNew.GetInstance().RequestJackpotData((int)(CLotteryNew.GetInstance().costType));
                m_isRequest = true;
            }
            return;
        }
        m_leftTime -= (long)(Time.deltaTime * 1000.0f);
        if (m_leftTime > 0)
        {
            // Milliseconds to whole seconds, then split into parts. For example, 90061 s gives 1
            // day, 25 % 24 = 1 hour, 1501 % 60 = 1 minute and 1 second.
            long leftTime = m_leftTime / 1000;
            string msg = CTextHelp.GetInstance().GetText("ResetLotteryNewLeftTime");
            long day = leftTime / (3600 * 24);
            long hour = leftTime / 3600 % 24;
            long minute = leftTime / 60 % 60;
            long second = leftTime % 60;
            msg = string.Format(msg, day, hour, minute, second);
            m_ResetTimeLabel.text = msg;
        }
        // Once the discount time reaches zero its label is hidden. Update hides the rest of the
        // discount display on its next pass.
        m_actrestTime -= (long)(Time.deltaTime * 1000.0f);
        if (m_actrestTime > 0)
        {
            long discountLeftTime = m_actrestTime / 1000;
            string msg = CTextHelp.GetInstance().GetText("discount_time");
            long day = discountLeftTime / (3600 * 24);
            long hour = discountLeftTime / 3600 % 24;
            long minute = discountLeftTime / 60 % 60;
            long second = discountLeftTime % 60;
            msg = string.Format(msg, day, hour, minute, second);
            m_resttimeshow.text = msg;
        }
        else
            m_resttimeshow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Prices the purchase and checks the balance before asking the server for a draw. The effect
    /// windows are paused at once and resumed in OnPageHide.
    /// </summary>
    private void RequestLotteryResult()
    {
        if (CLotteryNew.enumLotteryState.enumLotteryState_Waiting != CLotteryNew.GetInstance().curState)
        {
            return;
        }        
        CEffectWndManager.GetInstance().Pause();
        CLotteryNew.enumLotteryCostType costType = CLotteryNew.GetInstance().costType;
        bool bval = true;
        int cost = 0;
        // Cost is worked out only for bound diamonds: the single price, the plain five price, or
        // the discounted five price while the discount runs. For the diamond type, cost stays 0,
        // so the balance check passes and the request goes out directly.
        if (costType == CLotteryNew.enumLotteryCostType.enumLotteryCostType_BindDiammond)
        {
            if (m_looteryNum == 1)
            {
                cost = CLotteryNew.GetInstance().GetCurLotteryData()._onePrice;
            }            
            else if (m_actrestTime <= 0)
            {
                cost = CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice;
            }
            else
                cost = (int)(CLotteryNew.GetInstance().GetCurLotteryData()._fivePrice * CLotteryNew.GetInstance().GetCurLotteryData()._bfiveDiscount * 0.1);
        }        
        int diamond = IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0);
        int bindDiamond = IHelp.GetMainRole().GetNetProperty().GetInt("BindCash", 0);
        // If bound diamonds fall short, the shortfall must be covered by diamonds. With cost 400
        // and 150 bound, CheckCurrencyState is asked about 250 diamonds.
        if (cost > bindDiamond)
        {
            // When the diamond check fails, the method returns without a request.
            if (CurrencyGetManager.CheckCurrencyState(enumCurrencyType.DIAMOND, cost - bindDiamond,"bindiamondNotEnough1"))//如果钻石足够，请求服务器
            {
                bval = false;
            }
            else //钻石不足，停止请求
            {
                return;
            }
        }        
        // bval false means diamonds will make up the difference, so the player must confirm the
        // shortfall in a dialog first. Otherwise the draw is requested without asking.
        if (!bval)
        {
            string msg = string.Format(CTextHelp.GetInstance().GetText("bindiamondNotEnough"), cost - bindDiamond);
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, msg, OnConfirmLotteryCost, null);
        }
        else
        {
            OnConfirmLotteryCost(true, null);
        }
    }
    /// <summary>
    /// Confirmation callback from the message box, also called directly when bound diamonds cover
    /// the cost. Cancel sends nothing.
    /// </summary>
    void OnConfirmLotteryCost(bool bConfirmed, CDataArray userData)
    {
        if (!bConfirmed)
        {
            return;
        }
        CLotteryNew.GetInstance().RequestStartClottery(m_looteryNum);
    }
    /// <summary>
    /// Turns off the selected state on every slot. Called after the last spin's results are shown.
    /// </summary>
    public void OnClearSelected()
    {
        for (int count = 0; count < m_uiLotteryItemArr.Length; count++)
        {
            m_uiLotteryItemArr[count].SetItemActive(false);
        }
    }

    /// <summary>
    /// Runs when a spin's flash has finished. If more result ids remain it starts the next spin;
    /// otherwise it publishes the draw. It fires on each frame the flash phase is past one second,
    /// until WheelStart resets the section or the state leaves Running.
    /// </summary>
    private void WheelStopCallback()
    {
        m_count ++;
        // _baridNum is the number of spins for this draw, so a five-draw spins five times, one per
        // entry of _baridList.
        if (m_count < CLotteryNew.GetInstance().GetLotteryResult()._baridNum)
        {
            // The old timeout is cancelled and a new 10-second one armed, so each spin gets its
            // own time limit.
            IHelp.GetEventManager().StopEvent(OnTimeOutProc);
            CEffectWndManager.GetInstance().Pause();
            IHelp.GetEventManager().PushOnce(10.0f, OnTimeOutProc);
            CLotteryNew.GetInstance().WheelRunning();
            // No reset of the accumulated distance here. The flash phase left it at the previous
            // result, so the next spin starts from that slot and brakes immediately, because
            // m_count > 0.
            WheelStart(fIntervalTime, CLotteryNew.GetInstance().GetLotteryResult()._baridList[m_count], WheelStopCallback);
        }
        else
        {
            m_count = 0;  
            // After the last spin, the result's luck and draw count are copied into the cached
            // data so later redraws match the labels set below.
            CLotteryNew.GetInstance().GetCurLotteryData()._luckValue = CLotteryNew.GetInstance().GetLotteryResult()._luckValue;
            CLotteryNew.GetInstance().GetCurLotteryData()._lotteryCount = CLotteryNew.GetInstance().GetLotteryResult()._lotteryNum;
            m_baoshi.fillAmount = CLotteryNew.GetInstance().GetCurLotteryData()._luckValue / 200.0f;
            m_luckValue.text = string.Format(CTextHelp.GetInstance().GetText("curLuckValue"), CLotteryNew.GetInstance().GetLotteryResult()._luckValue);
            m_LotteryCount.text = string.Format(CTextHelp.GetInstance().GetText("LotteryCount"), CLotteryNew.GetInstance().GetLotteryResult()._lotteryNum);
            CMiscHelp.SetActive(m_luckParticle, false);            
            // The singleton ends the wheel, and the result window is filled from its data. Owned
            // markers are applied before the selection is cleared.
            CLotteryNew.GetInstance().WheelEnd();
            m_resultWnd.Init();
            m_resultWnd.InitData();
            OnRefreshOwnList();            
            OnClearSelected();
        }
    }
    /// <summary>
    /// Highlights only slot idx and clears all others. An index outside the array leaves every slot
    /// unselected.
    /// </summary>
    public void WheelSetSelected(int idx)
    {
        if (m_uiLotteryItemArr == null) return;

        m_nCurIndex = idx;
        for (int i = 0; i < m_uiLotteryItemArr.Length; i++)
        {
            m_uiLotteryItemArr[i].SetItemActive(i == m_nCurIndex);           
        }
    }

    /// <summary>
    /// Sweeps the highlight round the wheel at one slot per second, wrapping after 14 seconds.
    /// </summary>
    private void OnUpdateCircleRun()
    {
        m_timeLabor = (m_timeLabor + Time.deltaTime) % m_uiLotteryItemArr.Length;
        for (int count = 0; count < m_uiLotteryItemArr.Length; count++)
        {
            float deltaValue = m_timeLabor - count;
            if (0 < deltaValue && 1 > deltaValue)
            {
                m_uiLotteryItemArr[count].ShowEffect(1.0f);
            }
            else
            {
                m_uiLotteryItemArr[count].HideEffect();
            }
        }
    }
    /// <summary>
    /// One frame of a spin in three phases held in m_lottery_section: accelerate, brake onto
    /// m_nTarIndex, then flash it. Positions are in slots. The slot lit is the one whose index
    /// equals the position rounded down.
    /// </summary>
    private void OnUpdateCircleShowing()
    {
        //加速阶段
        if (0 == m_lottery_section)
        {
            // Speed grows by 4 slots per second each second, within [1, 26]. The lower bound also
            // resets the negative value left by the previous spin's braking.
            m_speed += 4.0f * Time.deltaTime;
            m_speed = Mathf.Clamp(m_speed, 1.0f, C_maxSpeed);
            m_timeLaborSub += m_speed * Time.deltaTime;
            m_timeLabor = m_timeLaborSub % m_uiLotteryItemArr.Length;
            for (int count = 0; count < m_uiLotteryItemArr.Length; count++)
            {
                float deltaValue = m_timeLabor - count;
                if (0 <= deltaValue && 1 > deltaValue)
                {
                    m_uiLotteryItemArr[count].ShowEffect(1.0f);
                }
                else
                {
                    m_uiLotteryItemArr[count].HideEffect();
                }            
            }
            // The first spin brakes after travelling 2.5 laps, 35 slots. Later spins in a draw
            // (m_count > 0) brake on their first frame.
            if (2.5f * m_uiLotteryItemArr.Length < m_timeLaborSub || m_count > 0)
            {
                m_lottery_section = 1;
                m_result = m_nTarIndex;
                // Distance to the target, wrapped into [0, 14) so the wheel always goes forward by
                // less than one lap. Target 9 from position 3.4 gives 5.6. Target 2 from 10.5
                // gives 5.5.
                float deltaValue = m_result - m_timeLabor;
                if (deltaValue < 0)
                {
                    deltaValue += m_uiLotteryItemArr.Length;
                }

                m_speed = C_maxSpeed;
                // Uniform braking from v0 to 0 covers v0·T/2, so T = 2d/v0 and the deceleration is
                // -v0/T. For d = 5.6: T = 11.2/26 ≈ 0.431 s and the deceleration ≈ -60.4 slots/s².
                // m_timeLaborSub is reused as the braking clock.
                m_timeRun =  2 * deltaValue / m_speed;
                m_speed = -m_speed / m_timeRun;
                m_timeLaborSub = 0;
            }
        }
        //减速阶段
        else if (1 == m_lottery_section)
        {
            float deltaValue = 0;
            // m_timeLabor is not updated in this phase. It keeps the position where braking began,
            // which is the start point in the distance formula below.
            m_timeLaborSub += Time.deltaTime;
            bool bIsEnd = false;
            // When the braking time is up, the position snaps to the target so rounding cannot
            // stop the wheel on a neighbouring slot.
            if (m_timeRun <= m_timeLaborSub)
            {
                bIsEnd = true;
                deltaValue = m_result;
            }
            else
            {
                // Position = start + v0·t + ½·a·t², wrapped into the 14 slots.
                deltaValue = m_timeLabor + C_maxSpeed * m_timeLaborSub + 0.5f * m_speed * m_timeLaborSub * m_timeLaborSub;
                deltaValue %= m_uiLotteryItemArr.Length;
            }
            for (int count = 0; count < m_uiLotteryItemArr.Length; count++)
            {
                float deltaValue_1 = deltaValue - count;
                // The small negative tolerance keeps the target lit when the position lands a hair
                // below a whole slot number.
                if (-0.001f <= deltaValue_1 && 1.0f > deltaValue_1)
                {
                    m_uiLotteryItemArr[count].ShowEffect(1.0f);
                }
                else
                {
                    m_uiLotteryItemArr[count].HideEffect();
                }
            }
            if (bIsEnd)
            {
                m_lottery_section = 2;
                // m_timeLabor is reused as the flash clock from here on.
                m_timeLabor = 0;
            }
        }
        // 选中闪烁阶段
        else
        {
            m_timeLabor += Time.deltaTime;
            if (m_timeLabor <= 1.0f)
            {
                // For one second the winner's effect strength comes from CMathHelp.GetPingPong.
                // Its third argument runs from 0 to 1 twice, once per half second.
                float deltaValue = CMathHelp.GetPingPong(1.0f, 0.0f, 2.0f * (m_timeLabor % 0.5f));
                for (int count = 0; count < m_uiLotteryItemArr.Length; count++)
                {
                    if (count == m_result)
                    {
                        m_uiLotteryItemArr[count].ShowEffect(deltaValue);
                    }
                    else
                    {
                        m_uiLotteryItemArr[count].HideEffect();
                    }
                }
            }
            else if (1.0f <= m_timeLabor)
            {
                // Storing the result as the accumulated distance makes the next spin's
                // acceleration start from the winning slot.
                m_timeLaborSub = m_result;
                m_uiLotteryItemArr[m_result].HideEffect();
                m_uiLotteryItemArr[m_result].SetItemActive(true);
                if (null != m_callback)
                {
                    m_callback();
                }
            }
        }
    }

    /// <summary>
    /// Roulette开始转动 
    /// </summary>
    /// <param name="fInterval">转动间隔时间</param>
    /// <param name="nTargetId">目标序号</param>
    /// <param name="callback">转动结束回调</param>
    public void WheelStart(float fInterval, int nTargetId, OnRouletteEndCallBack callback)
    {
        // Arms a spin: sets phase 0 and converts the 1-based target id to an index. An id of 15
        // becomes index 14 and wraps to 0. Larger ids are not wrapped again, and ids of 0 or below
        // are not guarded. The animation itself runs in OnUpdateCircleShowing.
        if (m_uiLotteryItemArr == null) return;
        m_bRunning = true;
        m_fTime = 0;
        m_lottery_section = 0;
        m_nTarIndex = nTargetId - 1;
        if (m_nTarIndex >= m_uiLotteryItemArr.Length)
        {
            m_nTarIndex -= m_uiLotteryItemArr.Length;
        }
        m_fInterval = fInterval;
        m_callback = callback;
    }
    //roulette 结束转动
    public void WheelEnd()
    {
        // Runs when the state reaches WheelAnimEnd and when the timeout fires. It calls
        // WheelContinue on the singleton and cancels any pending timeout for this page.
        CLotteryNew.GetInstance().WheelContinue();
        IHelp.GetEventManager().StopEvent(OnTimeOutProc);
    }
    
}
