/*
 * Shows the result of a wishing-fountain draw as a single prize or a set of up to ten prizes, and
 * offers a repeat draw or a share action. OnPageInit must run first, because it caches every child
 * object the other methods use. OnOpenWnd reads the draw type from the message, fills the item
 * slots through OnFreshWnd and sets the price and buttons. For ten-draw types it hides the slots
 * again and arms a timer. Update then drives onPlayAnim, which reveals one slot roughly every 50
 * ms and shows the ten-draw and share buttons once all ten are out.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

/// <summary>
/// 奖励界面
/// </summary>
public class RewardWnd : MonoBehaviour {


    /// <summary>
    /// uiRoot根结点
    /// </summary>
    private Transform m_uiRoot = null;

    /// <summary>
    /// 1次的奖励物品
    /// </summary>
    private uiRewardItem m_rewardItem = null;

    /// <summary>
    /// 10次的奖励物品列表
    /// </summary>
    private uiRewardItem[] m_rewardItemList = null;

    /// <summary>
    /// 1次的奖励物品的父结点
    /// </summary>
    private Transform m_uiOneRoot = null;

    /// <summary>
    /// 10次的奖励物品的父结点
    /// </summary>
    private Transform m_uiTenRoot = null;

    /// <summary>
    /// 消费金币或者钻石的UI
    /// </summary>
    private UISprite m_CashIcon = null;

    /// <summary>
    ///  消费数量呢
    /// </summary>
    private UILabel m_price = null;

    /// <summary>
    ///  再来一次按钮
    /// </summary>	
    private GameObject m_oneBtn = null;
    /// <summary>
    /// Ten-draw repeat button. For ten-draw types it stays hidden until onPlayAnim has revealed
    /// every slot.
    /// </summary>
    private GameObject m_tenBtn = null;

    /// <summary>
    ///  分享按钮
    /// </summary>
    private GameObject m_shareBtn = null;

    /// <summary>
    /// 分享文字描述
    /// </summary>
    private UILabel m_shareLabel = null;

    /// <summary>
    /// Discount corner badge on the ten-draw button. For the diamond ten-draw it is shown only
    /// while diamondDiscount is below 10.
    /// </summary>
    private GameObject m_MarkCorner = null;

    /// <summary>
    /// Badge text. Its format depends on the WishShowDiscountFormat config value; see Update.
    /// </summary>
    private UILabel m_MarkDiscount = null;


    /// <summary>
    /// 类型
    /// </summary>
    private LotteryType m_RewardType;

    /// <summary>
    ///  是否正在播放动画
    /// </summary>
    private bool m_bIsAnim;

    /// <summary>
    ///  当前时间
    /// </summary>
    private float m_bChangeTimeLabor;


    /// <summary>
    ///  下一次出来的物品的序列
    /// </summary>
    private int m_animIndex = 0;
    /// <summary>
    /// Guards OnPageInit so the child lookups and the array allocation happen only once per
    /// instance.
    /// </summary>
    private bool isPageInit;
    /// <summary>
    /// Caches the UI references by fixed hierarchy paths. It must be called before OnOpenWnd,
    /// Update or the button callbacks, since they dereference these fields without null checks.
    /// </summary>
    public void OnPageInit()
    {
        if(!this.isPageInit)
        {
            this.isPageInit = true;
            m_uiRoot = transform.parent.Find("Draw Panel");
            m_rewardItem = transform.Find("panel/boxrootone/box8").GetComponent<uiRewardItem>();

            // The array holds exactly ten slots, box1 to box10. OnFreshWnd fills at most this
            // many, and onPlayAnim treats its Length as the end of the reveal.
            m_rewardItemList = new uiRewardItem[10];
            m_rewardItemList[0] = transform.Find("panel/boxrootten/box1").GetComponent<uiRewardItem>();
            m_rewardItemList[1] = transform.Find("panel/boxrootten/box2").GetComponent<uiRewardItem>();
            m_rewardItemList[2] = transform.Find("panel/boxrootten/box3").GetComponent<uiRewardItem>();
            m_rewardItemList[3] = transform.Find("panel/boxrootten/box4").GetComponent<uiRewardItem>();
            m_rewardItemList[4] = transform.Find("panel/boxrootten/box5").GetComponent<uiRewardItem>();
            m_rewardItemList[5] = transform.Find("panel/boxrootten/box6").GetComponent<uiRewardItem>();
            m_rewardItemList[6] = transform.Find("panel/boxrootten/box7").GetComponent<uiRewardItem>();
            m_rewardItemList[7] = transform.Find("panel/boxrootten/box8").GetComponent<uiRewardItem>();
            m_rewardItemList[8] = transform.Find("panel/boxrootten/box9").GetComponent<uiRewardItem>();
            m_rewardItemList[9] = transform.Find("panel/boxrootten/box10").GetComponent<uiRewardItem>();

            m_uiOneRoot = transform.Find("panel/boxrootone");
            m_uiTenRoot = transform.Find("panel/boxrootten");

            m_CashIcon = transform.Find("panel/price/Sprite (Gold)").GetComponent<UISprite>();
            m_price = transform.Find("panel/price/num").GetComponent<UILabel>();

            m_oneBtn = transform.Find("panel/oneBtn").gameObject;
            m_tenBtn = transform.Find("panel/tenBtn").gameObject;

            m_shareBtn = transform.Find("panel/shareBtn").gameObject;
            m_shareLabel = transform.Find("panel/shareBtn/root/ShareLabel").GetComponent<UILabel>();

            m_MarkCorner = transform.Find("panel/tenBtn/root/markRoot").gameObject;
            m_MarkDiscount = transform.Find("panel/tenBtn/root/markRoot/discountCorner").GetComponent<UILabel>();
        }
    }

    void Awake()
    {
        m_bIsAnim = false;
        m_animIndex = 0;
    }

    /// <summary>
    /// Runs the reveal step and refreshes two labels every frame, so discount or share changes from
    /// the server show up while the window stays open.
    /// </summary>
    void Update()
    {
        onPlayAnim();

        // 更新显示数值
        if(m_RewardType == LotteryType.LOTTERY_TYPE_TEN_DCASH)
        {
            CDrawItemData drawData = CWishFountainMgr.GetInstance().GetDrawData();
            if(drawData != null)
            {
                // A discount of 10 or more means no reduction, so the badge is hidden.
                if(drawData.diamondDiscount >= 10)
                {
                    m_MarkCorner.SetActive(false);
                }
                else
                {
                    m_MarkCorner.SetActive(true);

                    if(CMiscConfig.GetInstance().GetValue("WishShowDiscountFormat") == "minusdiscount")
                    {
                        // In the minusdiscount format, the value shown is the reduction in tens.
                        // For example, a discount of 8 gives |8 - 10| * 10 = 20. The other format
                        // passes the raw discount, 8, into the Discount text.
                        m_MarkDiscount.text = string.Format(CTextHelp.GetInstance().GetText("Discount_Other"), Mathf.Abs(drawData.diamondDiscount - 10) * 10);
                    }
                    else
                    {
                        m_MarkDiscount.text = string.Format(CTextHelp.GetInstance().GetText("Discount"), drawData.diamondDiscount);
                    }
                }
            }
        }

        // 分享的文字提示随着数值的改变而改变
        int shareforpaid = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
        // The share label text is shown only while the ShareForPaid property is positive.
        // Otherwise it is blanked.
        if(shareforpaid > 0)
        {
            m_shareLabel.text = CTextHelp.GetInstance().GetText("ShareCharm");
        }
        else
        {
            m_shareLabel.text = "";
        }
    }

    /// <summary>
    /// 打开界面的回调
    /// </summary>	
    public void OnOpenWnd(CDataArray msg)
    {
        // Only the single-item root is hidden here. The ten-item root is hidden in
        // OnCloseCallBack, and OnFreshWnd re-enables whichever root it fills.
        m_uiOneRoot.gameObject.SetActive(false);                             // 把物品的显示界面关闭
        m_RewardType = (LotteryType)msg.GetInt(2,0);                                      // 显示的类型
        // OnFreshWnd must run after m_RewardType is set and before the ten-draw branches below. It
        // fills and activates the slots, and those branches then hide each slot again so the
        // animation can reveal them one by one.
        OnFreshWnd(msg);                                                   // 调用更新界面
        m_uiRoot.gameObject.SetActive(true);                                // 打开界面    

        // 设置其它东西
        if ((m_RewardType == LotteryType.LOTTERY_TYPE_GCASH))               // 金币抽取
        {
            m_CashIcon.spriteName = "Gold";
            m_price.text = CTextHelp.GetInstance().GetText("WishFountain_gold_onePrice");
            m_oneBtn.SetActive(true);
            m_tenBtn.SetActive(false);
        }
        else if ((m_RewardType == LotteryType.LOTTERY_TYPE_DCASH))          // 钻石抽取
        {
            m_CashIcon.spriteName = "icon_diamond";
            m_price.text = CTextHelp.GetInstance().GetText("WishFountain_diamond_onePrice");
            m_oneBtn.SetActive(true);
            m_tenBtn.SetActive(false);
        }
        else if ((m_RewardType == LotteryType.LOTTERY_TYPE_TEN_GCASH))     // 十连抽金币抽取
        {
            m_CashIcon.spriteName = "Gold";
            m_price.text = CTextHelp.GetInstance().GetText("WishFountain_gold_tenPrice");
            m_oneBtn.SetActive(false);
            m_tenBtn.SetActive(false);

            // 分享按钮和操作按钮暂时关闭	
            m_shareBtn.SetActive(false);

            // 关闭动画部分的显示
            onHideListWnd();

            // 设置播放动画变量（分享按钮和操作按钮的显示放到动画结束后）
            m_bIsAnim = true;
            m_animIndex = 0;
            // The timer starts one frame's worth of milliseconds ahead. onPlayAnim adds each
            // frame's time before it tests, so slot 0 appears on the first animated frame.
            m_bChangeTimeLabor = Time.deltaTime * 1000;

            // For the gold ten-draw, the badge is switched on without its text being set here.
            m_MarkCorner.SetActive(true);
        }
        else if ((m_RewardType == LotteryType.LOTTERY_TYPE_TEN_DCASH))     // 十连抽钻石抽取
        {
            m_CashIcon.spriteName = "icon_diamond";
            m_price.text = CTextHelp.GetInstance().GetText("WishFountain_diamond_tenPrice");
            m_oneBtn.SetActive(false);
            m_tenBtn.SetActive(false);

            // 分享按钮和操作按钮暂时关闭	
            m_shareBtn.SetActive(false);

            // 关闭动画部分的显示
            onHideListWnd();

            // 设置播放动画变量（分享按钮和操作按钮的显示放到动画结束后）
            m_bIsAnim = true;
            m_animIndex = 0;
            m_bChangeTimeLabor = Time.deltaTime * 1000;

            CDrawItemData drawData = CWishFountainMgr.GetInstance().GetDrawData();
            if(drawData != null)
            {
                if(drawData.diamondDiscount >= 10)
                {
                    m_MarkCorner.SetActive(false);
                }
                else
                {
                    m_MarkCorner.SetActive(true);

                    if(CMiscConfig.GetInstance().GetValue("WishShowDiscountFormat") == "minusdiscount")
                    {
                        m_MarkDiscount.text = string.Format(CTextHelp.GetInstance().GetText("Discount_Other"), Mathf.Abs(drawData.diamondDiscount - 10) * 10);
                    }
                    else
                    {
                        m_MarkDiscount.text = string.Format(CTextHelp.GetInstance().GetText("Discount"), drawData.diamondDiscount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>	
    void onPlayAnim()
    {
        if (m_bIsAnim == false)             // 没有播放动画，直接返回
        {
            return;
        }

        // 间隔50毫秒后再显示另外一个物品
        m_bChangeTimeLabor = m_bChangeTimeLabor + Time.deltaTime * 1000;
        // The count of elapsed 50 ms steps is compared with the next slot index. For example,
        // after 120 ms, times = 2, so slots 0, 1 and 2 may be shown. Only one slot is revealed per
        // call, so a long frame never shows two at once.
        int times = (int)m_bChangeTimeLabor / 50;

        // 还没有差距50毫秒，直接返回
        if (times < m_animIndex)
        {
            return;
        }
        // 超出范围了，播放完毕
        if (m_animIndex >= m_rewardItemList.Length)
        {
            // The finish is reached only on a frame where times has grown to at least 10, about
            // 500 ms after the start. The buttons then appear.
            m_bIsAnim = false;

            // 显示操作按钮和分享按钮
            m_tenBtn.SetActive(true);
            m_shareBtn.SetActive(true);
            return;
        }
        m_rewardItemList[m_animIndex].gameObject.SetActive(true);
        m_animIndex++;
    }

    /// <summary>
    /// 隐藏十个的显示界面
    /// </summary>	
    void onHideListWnd()
    {
        for (int i = 0; i < m_rewardItemList.Length; ++i)
        {
            m_rewardItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>	
    void OnFreshWnd(CDataArray msg)
    {
        // The message layout is read as follows: the draw type is at index 2, the item count at
        // index 4, and then four ints per item (type, id, count, attr). One item uses indices 5 to
        // 8, and ten items use 5 to 44.
        int pos = 4;
        int itemCount = msg.GetInt(pos++,0);                  // 物品的数量
        // A count of zero or less leaves the slots and roots untouched.
        if (itemCount < 1)
        {
            return;
        }
        // A single prize goes to the dedicated one-item slot, and the ten-item root is left as it
        // is.
        if (itemCount == 1)
        {
            int type = msg.GetInt(pos++,0);
            int id = msg.GetInt(pos++,0);
            int count = msg.GetInt(pos++,0);
            int attr = msg.GetInt(pos++,0);
            m_rewardItem.OnInitData(type, id, count, attr);
            m_uiOneRoot.gameObject.SetActive(true);

            // 更新物品的提示状态
            CShopManager.GetInstance().UpdataShopItemState(type, true);
            return;
        }
        // Counts from 2 to 10 fill the first itemCount slots in order. A count above 10 fills
        // nothing, and the ten-item root is not activated.
        if ((itemCount <= m_rewardItemList.Length))
        {
            
            for (int i = 0; i < itemCount; ++i)
            {
                if ((m_rewardItemList[i] != null))
                {
                    int type = msg.GetInt(pos++,0);
                    int id = msg.GetInt(pos++,0);
                    int count = msg.GetInt(pos++,0);
                    int attr = msg.GetInt(pos++,0);
                    m_rewardItemList[i].OnInitData(type, id, count, attr);

                    // 更新物品的提示状态
                    CShopManager.GetInstance().UpdataShopItemState(type, true);
                }
            }
            m_uiTenRoot.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 再来一次按钮回调（一次）
    /// </summary>	
    public void OnOnceAgain()
    {
        // Each repeat callback builds a two-value parameter list by draw type and hands it, with a
        // confirm/cancel message box, to CWishFountainMgr.OnGetDrawAward. Types that match no
        // branch open no box.
        CDataArray param = new CDataArray();
        if ((m_RewardType == LotteryType.LOTTERY_TYPE_GCASH))
        {
            param.Push(1);
            param.Push(3);
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("WishFountain_one_gold_buy"), CWishFountainMgr.GetInstance().OnGetDrawAward, param);
        }
        else if ((m_RewardType == LotteryType.LOTTERY_TYPE_DCASH))
        {
            param.Push(2);
            param.Push(4);
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("WishFountain_one_diamond_buy"), CWishFountainMgr.GetInstance().OnGetDrawAward, param);
        }
    }

    /// <summary>
    ///  再来一次按钮回调（十次）
    /// </summary>	
    public void OnTenTimeAgain()
    {
        CDataArray param = new CDataArray();
        if ((m_RewardType == LotteryType.LOTTERY_TYPE_TEN_GCASH))
        {
            param.Push(1);
            param.Push(5);
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("WishFountain_ten_gold_buy"), CWishFountainMgr.GetInstance().OnGetDrawAward, param);
        }
        else if ((m_RewardType == LotteryType.LOTTERY_TYPE_TEN_DCASH))
        {
            string str = "";
            CDrawItemData item = CWishFountainMgr.GetInstance().GetDrawData();
            if (item != null)
            {
                // The confirmation text shows the discounted price, total * discount / 10. For
                // example, a total of 2800 at discount 8 gives 2240. If no draw data exists, the
                // message box gets an empty string.
                str = string.Format(CTextHelp.GetInstance().GetText("WishFountain_ten_diamond_buy"), (item.diamondTotalPrice * item.diamondDiscount) / 10);
            }
            param.Push(2);
            param.Push(6);
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, str, CWishFountainMgr.GetInstance().OnGetDrawAward, param);
        }
    }

    /// <summary>
    /// 关闭界面回调
    /// </summary>	
    public void OnCloseCallBack()
    {
        // All three roots are hidden. The next OnOpenWnd re-enables the draw panel and the root
        // that OnFreshWnd fills.
        m_uiOneRoot.gameObject.SetActive(false);
        m_uiTenRoot.gameObject.SetActive(false);
        m_uiRoot.gameObject.SetActive(false);
    }

    /// <summary>
    ///  分享按钮的回调
    /// </summary>	
    public void OnShareClick(GameObject obj)
    {
        //获得的物品是一件还是一次
        string info = ( m_oneBtn.activeInHierarchy == true )? CTextHelp.GetInstance().GetText("Share_2"): CTextHelp.GetInstance().GetText("Share_3");

        // The share text depends on which repeat button is live. The one-draw button is active
        // only for single draws, so those get Share_2, and ten-draws get Share_3.
        ShareManager.GetInstance().Share(obj, info);
    }


}
