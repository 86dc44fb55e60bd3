/*
 * Drives a gift-sending panel with four gift buttons. OnPageInit looks up child widgets once,
 * Update polls each gift's owned amount into its label, and every gift click goes through
 * InitState, which highlights the gift, records it as CGiftManager's active gift and calls
 * GiveGift. When none are owned, GiveGift opens a shop quick-buy whose confirmation opens the
 * shared quantity box in buy mode; otherwise it opens that box in use mode. Confirming a quantity
 * pushes a gift request for the target user and then closes the page. In the "personal" scene
 * Start hides the shop avatar, and m_bNeedResumeRole makes closing show it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

/// <summary>
/// 送礼界面管理器
/// </summary>
public class uiGiftManager : MonoBehaviour
{
    /// <summary>
    /// Owned-amount labels under each gift button; Update rewrites them only when the polled amount
    /// changes.
    /// </summary>
    private UILabel m_LabelCrystal;
    private UILabel m_LabelLily;
    private UILabel m_LabelPerfume;
    private UILabel m_LabelRose;

    /// <summary>
    /// Highlight sprites: InitState turns all of them off and then lights only the one for the
    /// chosen gift.
    /// </summary>
    private UISprite m_ActiveCrystal;
    private UISprite m_ActiveLily;
    private UISprite m_ActivePerfume;
    private UISprite m_ActiveRose;

    /// <summary>
    /// Normal-state sprites, shown for every gift except the chosen one.
    /// </summary>
    private UISprite m_DisactiveCrystal;
    private UISprite m_DisactiveLily;
    private UISprite m_DisactivePerfume;
    private UISprite m_DisactiveRose;

	/// <summary>
	/// Count pickers under each button; InitState and OnChooseSendCount hide all four.
	/// </summary>
	private GameObject m_CountCrystal;
	private GameObject m_CountLily;
	private GameObject m_CountPerfume;
	private GameObject m_CountRose;

    //鲜花加载对话框
    private GameObject m_WndEnough;
    /// <summary>
    /// While any of these three dialogs is active, InitState ignores gift clicks; each send or
    /// cancel path deactivates all three together with m_bgSprite.
    /// </summary>
    private GameObject m_WndBuyAndSend;
    private GameObject m_WndNotEnough;
    private GameObject m_bgSprite;
    //鲜花底部文字
    private UILabel m_RoseName;
    private UILabel m_LilyName;
    private UILabel m_Perfume;
    private UILabel m_CrystalName;
    //购买礼物不足提示信息
    private UILabel m_NotEnoughShowLabel;

    private int m_propCount;
    private int m_price;

    //---------------------初始化UI-------------------------------

    //UI是否初始化
    private bool isPageInit = false;

    //------------------------------------------------------------    

    private int m_lastCrystal;
    private int m_lastLily;
    private int m_lastPerfume;
    private int m_lastRose;

    //标记是否需要在关闭赠送动作界面的时候重新显示该角色
    private bool m_bNeedResumeRole = false;

    //按钮的时间戳
    private long m_pressTime = 0;
    private long m_pressTime_1 = 0;
    //加减标志位
    private bool m_pressAdd = false;
    private bool m_pressSubtrac = false;

    //------------------------动作展示------------------------------
    Dictionary<int, CGiftManager.AnimationCfg> m_currentUseDic = null;
    // --------------------end 动作展示--------------------------

    void Awake()
    {
        // The -1 seed makes the first poll in Update rewrite each label unless the amount read is
        // itself -1.
        m_lastCrystal = -1;
        m_lastLily = -1;
        m_lastPerfume = -1;
        m_lastRose = -1;
        m_bNeedResumeRole = false;
    }

    //初始化UI
    public void OnPageInit()
    {
        // Guarded so repeated calls do not look the widgets up again; InitState, reached from
        // OnEnable, dereferences these fields and needs this to have run first.
        if (isPageInit == false)
        {
            isPageInit = true;

            // Lookups use fixed hierarchy paths, and GetComponent is called on Find's result
            // without a null check, so a renamed child throws here.
            m_LabelCrystal = transform.Find("Panel/btn_Crystal/Label_MyCnt").GetComponent<UILabel>();
            m_LabelLily = transform.Find("Panel/btn_Lily/Label_MyCnt").GetComponent<UILabel>();
            m_LabelPerfume = transform.Find("Panel/btn_Perfume/Label_MyCnt").GetComponent<UILabel>();
            m_LabelRose = transform.Find("Panel/btn_Rose/Label_MyCnt").GetComponent<UILabel>();

            m_ActiveCrystal = transform.Find("Panel/btn_Crystal/Active").GetComponent<UISprite>();
            m_ActiveLily = transform.Find("Panel/btn_Lily/Active").GetComponent<UISprite>();
            m_ActivePerfume = transform.Find("Panel/btn_Perfume/Active").GetComponent<UISprite>();
            m_ActiveRose = transform.Find("Panel/btn_Rose/Active").GetComponent<UISprite>();

            m_DisactiveCrystal = transform.Find("Panel/btn_Crystal/Disactive").GetComponent<UISprite>();
            m_DisactiveLily = transform.Find("Panel/btn_Lily/Disactive").GetComponent<UISprite>();
            m_DisactivePerfume = transform.Find("Panel/btn_Perfume/Disactive").GetComponent<UISprite>();
            m_DisactiveRose = transform.Find("Panel/btn_Rose/Disactive").GetComponent<UISprite>();
            
            m_CountCrystal = transform.Find("Panel/btn_Crystal/Quantity").gameObject;
			m_CountLily = transform.Find("Panel/btn_Lily/Quantity").gameObject;
			m_CountPerfume = transform.Find("Panel/btn_Perfume/Quantity").gameObject;
			m_CountRose = transform.Find("Panel/btn_Rose/Quantity").gameObject;

            m_WndEnough = transform.Find("Panel/uiRootMin/Wnd_Enough").gameObject;
            m_WndBuyAndSend = transform.Find("Panel/uiRootMin/Wnd_BuyAndSend").gameObject;
            m_WndNotEnough = transform.Find("Panel/uiRootMin/Wnd_NotEnough").gameObject;
            m_bgSprite = transform.Find("Panel/uiRootBoth/bg").gameObject;

            m_RoseName = transform.Find("Panel/btn_Rose/Label").GetComponent<UILabel>();
            m_LilyName = transform.Find("Panel/btn_Lily/Label").GetComponent<UILabel>();
            m_Perfume = transform.Find("Panel/btn_Perfume/Label").GetComponent<UILabel>();
            m_CrystalName = transform.Find("Panel/btn_Crystal/Label").GetComponent<UILabel>();
            m_NotEnoughShowLabel = transform.Find("Panel/uiRootMin/Wnd_NotEnough/Label").GetComponent<UILabel>();
            // Button captions and the not-enough hint come from the localized text table by key.
            m_RoseName.text = CTextHelp.GetInstance().GetText("RoseCount");
            m_LilyName.text = CTextHelp.GetInstance().GetText("LilyCount");
            m_Perfume.text = CTextHelp.GetInstance().GetText("PerfumeCount");
            m_CrystalName.text = CTextHelp.GetInstance().GetText("CrystalCount");
            this.m_NotEnoughShowLabel.text = CTextHelp.GetInstance().GetText("Wnd_Gift_Wnd_NotEnough_Label");
		}
	}

    void Update()
    {
        // Each block waits until OnPageInit has found its label, then compares the current amount
        // with the cached one so the text is written only on a change; an amount of zero turns the
        // label red.
        if (null != m_LabelRose)
        {
            int tmp = CPropManager.GetInstance().GetPropAmount(30001);
            if (tmp != m_lastRose)
            {
                m_lastRose = tmp;
                m_LabelRose.text = m_lastRose.ToString();
                if (m_lastRose == 0)
                    m_LabelRose.color = Color.red;
                m_LabelRose.gameObject.SetActive(true);
            }
        }

        if (null != m_LabelCrystal)
        {
            int tmp = CPropManager.GetInstance().GetPropAmount(30004);
            if (tmp != m_lastCrystal)
            {
                m_lastCrystal = tmp;
                m_LabelCrystal.text = m_lastCrystal.ToString();
                if (m_lastCrystal == 0)
                    m_LabelCrystal.color = Color.red;
                m_LabelCrystal.gameObject.SetActive(true);
            }
        }

        if (null != m_LabelLily)
        {
            int tmp = CPropManager.GetInstance().GetPropAmount(30002);
            if (tmp != m_lastLily)
            {
                m_lastLily = tmp;
                m_LabelLily.text = m_lastLily.ToString();
                if (m_lastLily == 0)
                    m_LabelLily.color = Color.red;
                m_LabelLily.gameObject.SetActive(true);
            }
        }

        if (null != m_LabelPerfume)
        {
            int tmp = CPropManager.GetInstance().GetPropAmount(30003);
            if (tmp != m_lastPerfume)
            {
                m_lastPerfume = tmp;
                m_LabelPerfume.text = m_lastPerfume.ToString();
                if (m_lastPerfume == 0)
                    m_LabelPerfume.color = Color.red;
                m_LabelPerfume.gameObject.SetActive(true);
            }
        }
    }

    void Start()
    {
        // Only in the scene named "personal": if the shop avatar is visible it is hidden while the
        // panel is open, and the flag records that it must be shown again on close.
        if (CRoot.GetInstance().GetLoadingSceneName().CompareTo("personal") == 0)
        {
            if (shopModel.GetInstance().IfAvatarEnable())
            {
                m_bNeedResumeRole = true;
                shopModel.GetInstance().SetAvatarEnable(false);
            }
        }
    }

    void OnEnable()
    {
        // GIFT_NONE clears every highlight and count picker, matches no case so m_currentUseDic
        // keeps its old table, and GiveGift then returns at once, so enabling the panel opens no
        // dialog.
        this.InitState(enumGift.GIFT_NONE);
    }

    #region 按钮点击响应
    /// <summary>
    /// 水晶
    /// </summary>
    void OnClkCryStal()
    {
        this.InitState(enumGift.GIFT_CRYSTAL);
    }

    /// <summary>
    /// 百合
    /// </summary>
    void OnClkLily()
    {
        this.InitState(enumGift.GIFT_LILY);
    }

    /// <summary>
    /// 香水
    /// </summary>
    void OnClkPerfume()
    {
        InitState(enumGift.GIFT_PERFUME);
    }

    /// <summary>
    /// 玫瑰
    /// </summary>
    void OnClkRose()
    {
        InitState(enumGift.GIFT_ROSE);
    }

    /// <summary>
    /// 买且送
    /// </summary>
    void OnClkBuyAndSend()
    {
        // Both the buy-and-send and direct-send buttons send the count already stored in
        // CGiftManager.
        DoGiveGift();
    }

    /// <summary>
    /// 直接送
    /// </summary>
    void OnClkDirGiveGift()
    {
        DoGiveGift();
    }

    /// <summary>
    /// 钻石不足
    /// </summary>
    void OnClkRecharge()
    {
        //进入充值
        m_WndNotEnough.gameObject.SetActive(false);
        // SendMessage with DontRequireReceiver does nothing if no component on the camera object
        // handles ShowRechargeWndInternal.
        Camera ui_camera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != ui_camera)
            ui_camera.gameObject.SendMessage("ShowRechargeWndInternal", CRechargeManager.enumRequestFrom.Other, SendMessageOptions.DontRequireReceiver);
    }


    void OnChooseSendCount(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }
        
        // Maps the clicked child's name to a count, for example "count99" gives 99; any name not
        // listed falls back to 1.
        int t_counter = 1;
        switch (destObj.name)
        {
            case "count1":
                t_counter = 1;
                break;
            case "count99":
                t_counter = 99;
                break;
            case "count520":
                t_counter = 520;
                break;
            case "count999":
                t_counter = 999;
                break;
            default:
                t_counter = 1;
                break;
        }
        // The count is stored in CGiftManager, where DoGiveGift and the animation check in
        // OnConfirmAmount read it.
        CGiftManager.GetInstance().SetSendCount(t_counter);
		
		m_CountCrystal.SetActive(false);
		m_CountLily.SetActive(false);
		m_CountPerfume.SetActive(false);
		m_CountRose.SetActive(false);
		
	    // Then runs GiveGift for the gift that is already active, which opens the quick-buy or the
	    // quantity box again.
	    GiveGift(CGiftManager.GetInstance().GetActiveGift());
    }

    /// <summary>
    /// 送礼请求处理
    /// </summary>
    void DoGiveGift()
    {
        // Sending to the player's own user id is refused with a hint, and nothing is pushed.
        long my_id = IHelp.GetMainRole().GetUserId();
        long target_id = CGiftManager.GetInstance().GetTargetUserID();

        //送礼对象不能为自己
        if (my_id == target_id)
        {
            CMiscHelp.ShowMessageHint("gift_send_target_cant_self", true);
            return;
        }
        // Request layout is code 1008, target user id, active gift as int, then the stored count;
        // Flush follows the pushes.
        CDataArray req_data = new CDataArray();
        req_data.Push(1008);
        req_data.Push(target_id);
        req_data.Push((int)CGiftManager.GetInstance().GetActiveGift());
        req_data.Push(CGiftManager.GetInstance().GetSendCount());
        req_data.Flush();

        // Closes all three dialogs and the backdrop after the request is flushed.
        m_WndEnough.SetActive(false);
        m_WndBuyAndSend.SetActive(false);
        m_WndNotEnough.SetActive(false);
        m_bgSprite.gameObject.SetActive(false);

        //Record
        CRecentInteractiveObj.AddToRecentInteractive(target_id);
    }
    #endregion


    /// <summary>
    /// 初始化界面状态
    /// </summary>
    void InitState(enumGift giftIndex)
    {

        // The three dialog states are read first; while any dialog is open the click is ignored
        // and the active gift stays unchanged.
        bool b_enoughActive = m_WndEnough.activeSelf;
        bool b_buyAndSendActive = m_WndBuyAndSend.activeSelf;
        bool b_notEnoughActive = m_WndNotEnough.activeSelf;

        if (b_enoughActive || b_buyAndSendActive || b_notEnoughActive)
            return;

        // Every button is reset to its normal sprite and every count picker is hidden before the
        // switch lights up only the chosen gift.
        CGiftManager.GetInstance().SetActiveGift(giftIndex);
        m_ActiveCrystal.gameObject.SetActive(false);
        m_ActiveLily.gameObject.SetActive(false);
        m_ActivePerfume.gameObject.SetActive(false);
        m_ActiveRose.gameObject.SetActive(false);

        m_DisactiveCrystal.gameObject.SetActive(true);
        m_DisactiveLily.gameObject.SetActive(true);
        m_DisactivePerfume.gameObject.SetActive(true);
        m_DisactiveRose.gameObject.SetActive(true);
        
		m_CountCrystal.SetActive(false);
		m_CountLily.SetActive(false);
		m_CountPerfume.SetActive(false);
		m_CountRose.SetActive(false);
		
        // Each gift also selects its animation table from CGiftManager, which OnConfirmAmount
        // later checks against the send count.
        switch (giftIndex)
        {
            case enumGift.GIFT_CRYSTAL:
                m_ActiveCrystal.gameObject.SetActive(true);
                m_DisactiveCrystal.gameObject.SetActive(false);
                m_currentUseDic = CGiftManager.GetInstance().m_AnimateDirCrystal;
                break;
            case enumGift.GIFT_LILY:
                m_ActiveLily.gameObject.SetActive(true);
                m_DisactiveLily.gameObject.SetActive(false);
                m_currentUseDic = CGiftManager.GetInstance().m_AnimateDirLily;
                break;
            case enumGift.GIFT_PERFUME:
                m_ActivePerfume.gameObject.SetActive(true);
                m_DisactivePerfume.gameObject.SetActive(false);
                m_currentUseDic = CGiftManager.GetInstance().m_AnimateDirPerfume;
                break;
            case enumGift.GIFT_ROSE:
                m_ActiveRose.gameObject.SetActive(true);
                m_DisactiveRose.gameObject.SetActive(false);
                m_currentUseDic = CGiftManager.GetInstance().m_AnimateDirRose;
                break;
        }

        CGiftManager.GetInstance().GetMinGiftNum(giftIndex);
        GiveGift(giftIndex);
    }

    void GiveGift(enumGift giftIndex)
    {
        if (giftIndex == enumGift.GIFT_NONE)
        {
            return;
        }

        // The enum value is used directly as the prop id. With none owned, the shop's quick-buy
        // opens and its answer comes back through OnByToolConfirmCallback.
        if (CPropManager.GetInstance().GetPropAmount((int)giftIndex) == 0)
        {
            //打开商城购买道具礼物
            CShopManager.GetInstance().QuickBuySingleItem((int)giftIndex, OnByToolConfirmCallback);
        }
        else
        {
            // Opens the box in use mode with the owned amount of the active gift as the count and
            // a price of -1, which makes OpenAmountWnd cap the choice at 999.
            int propCount = CPropManager.GetInstance().GetPropAmount((int)CGiftManager.GetInstance().GetActiveGift());
            OpenAmountWnd((int)giftIndex, propCount, -1, CPropManager.GetName((int)giftIndex), CPropManager.GetIconPath((int)giftIndex), true, false, true);
        }
    }

    public void OnByToolConfirmCallback(bool bConfirmed, CDataArray userData)
    {
        // A declined quick-buy ends here, and no quantity box opens.
        if (!bConfirmed) return;

        int goodsConfigID = (int)CGiftManager.GetInstance().GetActiveGift();
        CShopConfig.GoodsConfig goodConfig = CShopConfig.GetInstance().GetGoodsConfig(goodsConfigID);
        if (goodConfig == null)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("NoteGetGoodsInfo", false);
            return;
        }

        // A nonzero diamond price makes the item priced in diamonds; otherwise the coin price is
        // used, and isDiamond is passed on as the currency for MaxCount.
        bool isDiamond = goodConfig._permanentDiamondPrise == 0 ? false : true;
        int price = isDiamond == true ? goodConfig._permanentDiamondPrise : goodConfig._permanentCoinPrise;

        // A discount strictly between 0 and 1 scales the price and truncates it: 100 at 0.8 gives
        // 80, and 99 at 0.5 gives 49. A discount of 0, or of 1 and above, leaves the price
        // unchanged.
        if (goodConfig.DisCount > 0 && goodConfig.DisCount < 1)
        {
            if(price == goodConfig._permanentDiamondPrise)
                price = (int)(goodConfig._permanentDiamondPrise * goodConfig.DisCount);
            if (price == goodConfig._permanentCoinPrise)
                price = (int)(goodConfig._permanentCoinPrise * goodConfig.DisCount);
        }
        // Opens the box in buy mode with a count of 1 and the computed unit price.
        OpenAmountWnd(goodsConfigID, 1, price, CPropManager.GetName(goodsConfigID), CPropManager.GetIconPath(goodsConfigID), true, true, isDiamond);
    }


    /// <summary>
    /// 设置并显示选择购买界面
    /// </summary>
    /// <param name="configId"></param>
    /// <param name="count"></param>
    /// <param name="price"></param>
    /// <param name="name"></param>
    /// <param name="iconPath"></param>
    /// <param name="isGild"></param>
    /// <param name="isBuyorUse"></param>
    /// <param name="bDiamond"></param>
    public void OpenAmountWnd(int configId, int count, int price, string name, string iconPath, bool isGild, bool isBuyorUse, bool bDiamond)
    {
        ChooseBuyUseBoxInfo info = new ChooseBuyUseBoxInfo();
        info.Titlename = "selectnum";
        info.Configid = configId;
        info.Count = count;
        info.Price = price;
        info.Name = name;
        info.IconPath = iconPath;
        info.isGift = true;
        CDataProperty prop = CPropManager.GetLocalProperty(configId);
        info.giftDesc = prop.GetWideStr("desc", "desc");
        info.giftNotice = "gift_notice_static";
        info.isDiamond = bDiamond;
        info.IsBuyOrUse = isBuyorUse;
        info.IsBangzuan = true;
        // MaxCount is what the balance in the chosen currency can pay, floored and capped at 999:
        // a balance of 250 at price 80 gives 3. Any price of zero or less, such as the -1 from
        // GiveGift, gives 999.
        if (price > 0)
        {
            long feecount = CurrencyGetManager.GetFeeCount(bDiamond ? enumCurrencyType.DIAMOND : enumCurrencyType.GOLD);
            info.MaxCount = Mathf.FloorToInt(feecount / (float)price);
            if (info.MaxCount > 999)  info.MaxCount = 999;
        }
        else
        {
            info.MaxCount = 999;
        }

        // The box is configured first, then given the confirm and close callbacks for buy or use
        // mode, and only then shown.
        ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(info);
        if (isBuyorUse)
            ChooseBuyUseNumBoxController.GetInstance().SetBuyListener(OnConfirmAmount, OnCloseAmountWnd);
        else
            ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
        ChooseBuyUseNumBoxController.GetInstance().ShowUI();
    }
    private void OnConfirmAmount(int configId, long amount, int index, int cashType)
    {
        // Sends the amount picked in the box, then closes the box before any animation check.
        this.DoGiveGift(amount);

        OnCloseAmountWnd();

        // 显示赠送道具时候的动作展示
        if (m_currentUseDic != null)
        {
            float AnimationTime;
            // CheckAnimateUse looks up the count stored in CGiftManager, not the confirmed amount,
            // in the gift's table. A non-empty name restores the avatar early, hides the gift page
            // and any sub-card preview. OnCloseGiftWnd then runs in every case, and the cleared
            // flag keeps it from restoring the avatar again.
            string artName = CGiftManager.GetInstance().CheckAnimateUse(m_currentUseDic, CGiftManager.GetInstance().GetSendCount(), out AnimationTime);
            if (artName != "")
            {
                if (m_bNeedResumeRole && CRoot.GetInstance().GetLoadingSceneName().CompareTo("personal") == 0)
                {
                    m_bNeedResumeRole = false;
                    shopModel.GetInstance().SetAvatarEnable(true);
                }

                //关闭礼物界面
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Gift);

               // 检测是否有预览的子卡
                DecectionSubcard();

            }
        }
        // 关闭赠送道具界面 
        OnCloseGiftWnd();
    }

    /// <summary>
    /// Same handling as the four-argument overload, for callers that pass no cash type.
    /// </summary>
    void OnConfirmAmount(int configId, long amount, int index)
    {
        this.DoGiveGift(amount);
        OnCloseAmountWnd();

        // 显示赠送道具时候的动作展示
        if (m_currentUseDic != null)
        {
            float AnimationTime;
            string artName = CGiftManager.GetInstance().CheckAnimateUse(m_currentUseDic, CGiftManager.GetInstance().GetSendCount(), out AnimationTime);
            if (artName != "")
            {
                if (m_bNeedResumeRole && CRoot.GetInstance().GetLoadingSceneName().CompareTo("personal") == 0)
                {
                    m_bNeedResumeRole = false;
                    shopModel.GetInstance().SetAvatarEnable(true);
                }

                //关闭礼物界面
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Gift);

                // 检测是否有预览的子卡
                DecectionSubcard();
            }
        }
        // 关闭赠送道具界面 
        OnCloseGiftWnd();
    }

    /// <summary>
    /// 存在子卡预览 关闭子卡
    /// </summary>
    private void DecectionSubcard()
    {
        // 缩小子卡预览界面
        Camera ui_camera = IHelp.GetUICamera();
        // The sub-card page is hidden only when a child named SubWnd_ViewCard exists under the UI
        // camera.
        if (ui_camera != null)
        {
            // 子卡预览界面
            Transform t_wnd_subcard_view = null != ui_camera ? ui_camera.transform.Find("SubWnd_ViewCard") : null;
            if (null != t_wnd_subcard_view)
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_SubViewCard);
            }
        }
    }

    /// <summary>
    /// 按指定数量送礼
    /// </summary>
    /// <param name="amount"></param>
    private void DoGiveGift(long amount)
    {
        //先检验是否能给予送礼
        long my_id = IHelp.GetMainRole().GetUserId();
        // Same checks and request as the parameterless DoGiveGift, except that the count is the
        // amount passed in, narrowed to int.
        long target_id = CGiftManager.GetInstance().GetTargetUserID();

        //送礼对象不能为自己
        if (my_id == target_id)
        {
            CMiscHelp.ShowMessageHint("gift_send_target_cant_self", true);
            return;
        }
        CDataArray req_data = new CDataArray();
        req_data.Push(1008);
        req_data.Push(target_id);
        req_data.Push((int)CGiftManager.GetInstance().GetActiveGift());
        req_data.Push((int)amount);
        req_data.Flush();

        m_WndEnough.SetActive(false);
        m_WndBuyAndSend.SetActive(false);
        m_WndNotEnough.SetActive(false);
        m_bgSprite.gameObject.SetActive(false);

        //Record
        CRecentInteractiveObj.AddToRecentInteractive(target_id);
    }

    /// <summary>
    /// Hides the gift page only when the check was confirmed.
    /// </summary>
    private void OnCheckResult(bool bConfirmed)
    {
        if (bConfirmed)
        {
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Gift);
        }
    }

    private void ProcessGiveGiftCallBack(bool is_ok, CDataArray data)
    {
        // On confirmation this sends the stored count; otherwise it just closes the dialogs.
        if (is_ok)
        {
            DoGiveGift();
        }
        else
        {
            OnClkBuyCancel();
        }
    }
    #region VOID_CLK_RESPONSORS

    void OnClkBuyCancel()
    {
        // Closes every dialog and the backdrop without sending.
        m_WndEnough.SetActive(false);
        m_WndBuyAndSend.SetActive(false);
        m_WndNotEnough.SetActive(false);
        m_bgSprite.gameObject.SetActive(false);
    }
    void OnPressSubtract()
    {
        // Starting a subtract press clears both timestamps and the add flag, so only subtract mode
        // is set; release clears the timestamps and the subtract flag.
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressAdd = false;
        m_pressSubtrac = true;
    }
    void OnReleaseSubtract()
    {
        m_pressTime = 0;
        m_pressTime_1 = 0;
        m_pressSubtrac = false;
    }

    #endregion

    private void OnCloseAmountWnd()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
    }

    /// <summary>
    /// 关闭礼物购买界面，如果切换界面的时候有隐藏过主角色，则需要在这里恢复显示角色
    /// </summary>
    private void OnCloseGiftWnd()
    {
        // Shows the avatar again only if Start hid it and the scene is still "personal"; clearing
        // the flag first keeps later closes from enabling it again.
        if (m_bNeedResumeRole && CRoot.GetInstance().GetLoadingSceneName().CompareTo("personal") == 0)
        {
            m_bNeedResumeRole = false;
            shopModel.GetInstance().SetAvatarEnable(true);
        }
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Gift);
    }
}
