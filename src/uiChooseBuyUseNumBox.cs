/*
 * Runs a quantity dialog for buying or using an item, set up from the ChooseBuyUseBoxInfo that
 * ChooseBuyUseNumBoxController holds for the open box. OnPageInit caches the widgets, reads that
 * info, picks the currency for the affordability check and binds the buttons. OnPageShow then lays
 * out the buy, use or gift variant, sets the starting count and fills the labels. Every count
 * change goes through ChangeNum, which clamps it and keeps the labels and the input box in step,
 * while holding plus or minus repeats steps of ten from Update. Confirm hands the count to the
 * controller, and the payment choice lives in the controller's CashType, which OnDestroy resets.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiChooseBuyUseNumBox : IMonoBase
{
    #region member
    //下边这个是标题，根据创建的需求改变的（IsBuyOrUse）
    UILabel m_LabelTitleName;

    //如果要变成购买界面时激活（IsBuyOrUse），使用（!IsBuyOrUse）
    Transform m_TafBuy;
    UILabel m_LabelUse;

    UITexture m_Icon;  //图标
    UILabel m_Name;//名字

    //下边三个是购买时要设置的，确认购买时不需要设置（IsBuyOrUse）
    UISprite m_GoldIconLeft;
    UISprite m_GoldIconRight;
    UILabel m_SinglePrice;
    UILabel m_AmountPrice;//金币总价
    UILabel m_CurrentNum;//购买的数量

    UILabel m_LabelBuyNum;//准备购买数量

    int m_intBuyNum;//购买的数量
    int m_intPrice;	// 单价

    GameObject m_BtnReduceOne;//减1
    GameObject m_BtnIncreaseOne;//加1
    GameObject m_BtnIncreaseMax;
    GameObject m_BtnConfirm;
    GameObject m_BtnClose;

    //下边两个是公会礼包的
    Transform m_TarGift;
    UILabel m_LabGiftdesc;
    UILabel m_LabGiftnodice;

    //以下是要选择钻石或者绑钻的控件
    Transform m_TafChooseDiamondOrBangzuan;
    GameObject m_BtnChooseDiamond;//购买进度钻石
    GameObject m_BtnChooseBangzuan;//购买进度绑钻
    Transform m_BtnGreenDiamond;//绿色的按钮的父节点
    Transform m_BtnGreenBangzuan;

    /// <summary>
    /// 输入
    /// </summary>
    UIInput m_uiInputNum;

    //数据管理器
    ZaldaDor.Logic.ChooseBuyUseBoxInfo m_BoxInfo;

    /// <summary>
    /// Set while the plus or minus button is held and read by Update to repeat ten-steps; ChangeNum
    /// clears the matching flag when a bound is hit, so the repetition stops there.
    /// </summary>
    bool IsOnClickIncrease = false;
    bool IsOnClickReduce = false;

    /// <summary>
    /// Milliseconds held. m_pressTime is the repeat clock and is wound back after each repeat,
    /// while m_pressTime_1 is the total hold time that switches to the faster rate after 5000. Both
    /// are zeroed on release.
    /// </summary>
    long m_pressTime = 0;
    long m_pressTime_1 = 0;

    /// <summary>
    /// Currency whose balance InitBuyNum checks against one unit price.
    /// </summary>
    ZaldaDor.Logic.enumCurrencyType m_type;
    #endregion

    #region interface

    public override void OnPageInit()
    {
        base.OnPageInit();

        //下边这个是标题，根据创建的需求改变的（IsBuyOrUse）
        m_LabelTitleName = FindLabel("uiRootMin/Title/label");

        //如果要变成购买界面时激活（IsBuyOrUse），使用（!IsBuyOrUse）
        m_TafBuy = this.FindTransform("uiRootMin/buy");
        m_LabelUse = FindLabel("uiRootMin/label_UseText");

        m_Icon = FindUITexture("uiRootMin/icon");  //图标
        m_Name = FindLabel("uiRootMin/label_Name");//名字

        //下边三个是购买时要设置的，确认购买时不需要设置（IsBuyOrUse）
        m_GoldIconLeft = FindSprite("uiRootMin/buy/goldIcon1");
        m_GoldIconRight = FindSprite("uiRootMin/buy/goldIcon2");
        m_SinglePrice = FindLabel("uiRootMin/buy/label_UnitPrice");
        m_CurrentNum = FindLabel("uiRootMin/buy/label_Num");
        m_AmountPrice = FindLabel("uiRootMin/buy/label_TotalPrice");//金币总价

        m_LabelBuyNum = FindLabel("uiRootMin/label_PropsCount");//准备购买数量

        //按钮
        m_BtnReduceOne = this.FindTransform("uiRootMin/reduceButton").gameObject;
        m_BtnIncreaseOne = this.FindTransform("uiRootMin/addButton").gameObject;
        m_BtnIncreaseMax = this.FindTransform("uiRootMin/button_Max").gameObject;
        m_BtnConfirm = this.FindTransform("uiRootMin/confirmButton").gameObject;
        m_BtnClose = this.FindTransform("uiRootMin/closeButton").gameObject;
        m_TafChooseDiamondOrBangzuan = this.FindTransform("uiRootMin/buy/paywayroot");
        m_BtnChooseDiamond = this.FindTransform("uiRootMin/buy/paywayroot/point1BT").gameObject;
        m_BtnChooseBangzuan = this.FindTransform("uiRootMin/buy/paywayroot/point2BT").gameObject;
        m_BtnGreenDiamond = this.FindTransform("uiRootMin/buy/paywayroot/point1");
        m_BtnGreenBangzuan = this.FindTransform("uiRootMin/buy/paywayroot/point2");

        //下边两个是公会礼包的
        m_TarGift = this.FindTransform("uiRootMin/gift");
        m_LabGiftdesc = FindLabel("uiRootMin/gift/item_desc");
        m_LabGiftnodice = FindLabel("uiRootMin/gift/Label_notice");

        m_uiInputNum = CMiscHelp.GetChildComponent<UIInput>(transform, "uiRootMin/box3");
        // The plus and minus handlers parse this text, so it has to keep holding a number.
        m_uiInputNum.text = "1";

        //拿到数据管理器
        m_BoxInfo = ChooseBuyUseNumBoxController.GetInstance().GetOpenChooseNumBox();
        //钻石和金币都可以购买选择
        //只能勾成绑定钻石购买
        if (!m_BoxInfo.IsBangzuan)
        {
            m_type = enumCurrencyType.BINDDIAMOND;
        }
        else if (m_BoxInfo.isDiamond)
        {
            m_type = enumCurrencyType.DIAMOND;
        }

        //绑定按钮的响应函数
        BindBtnClk(m_BtnIncreaseMax, OnClickIncreaseMax);
        BindBtnClk(m_BtnChooseDiamond, OnClickChooseDIamond);
        BindBtnClk(m_BtnChooseBangzuan, OnClickChooseBangzuan);
        BindBtnClk(m_BtnConfirm, OnClickConfirm);
        BindBtnClk(m_BtnClose, OnClickClose);
        
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);


        BindBtnClk(m_BtnIncreaseOne, this.Increase);
        BindBtnClk(m_BtnReduceOne, this.Reduce);
    }

    /// <summary>
    /// With bo true, adds one at once through OnClickIncreaseOne and starts the hold that Update
    /// turns into +10 repeats; with bo false, stops the hold and zeroes both timers. Reduce mirrors
    /// this for the minus side.
    /// </summary>
    void Increase(GameObject go, bool bo)
    {
        if (bo)
        {
            IsOnClickIncrease = true;
            OnClickIncreaseOne(null);
        }
        else
        {
            IsOnClickIncrease = false;
            m_pressTime = 0;
            m_pressTime_1 = 0;
        }
    }

    void Reduce(GameObject go, bool bo)
    {
        if (bo)
        {
            IsOnClickReduce = true;
            OnClickReductOne(null);
        }
        else
        {
            IsOnClickReduce = false;
            m_pressTime = 0;
            m_pressTime_1 = 0;
        }
    }

    /// <summary>
    /// While false, Update retries loading the icon texture every frame until SetTextureIcon
    /// returns true; OpenWnd sets it to false.
    /// </summary>
    private bool isLoadPic = true;

    public override void Update()
    {
        base.Update();

        // Hold repeat traced: after 1100 ms held the first +10 fires and the clock drops by 100,
        // so another fires about every 100 ms. Once the whole hold passes 5000 ms the threshold
        // becomes 1050 with a step back of 50, giving about one every 50 ms. At most one repeat
        // fires per frame.
        if (IsOnClickIncrease == true)
        {
            m_pressTime += (long)(Time.deltaTime * 1000);
            m_pressTime_1 += (long)(Time.deltaTime * 1000);

            if (m_pressTime_1 > 5000)
            {
                if (m_pressTime > 1050)
                {
                    OnClickIncreaseTen(null);
                    m_pressTime -= 50;
                }
            }
            else
            {
                if (m_pressTime > 1100)
                {
                    OnClickIncreaseTen(null);
                    m_pressTime -= 100;
                }
            }
        }

        // Same timing for the minus button, driving OnClickReduceTen.
        if (IsOnClickReduce == true)
        {
            m_pressTime += (long)(Time.deltaTime * 1000);
            m_pressTime_1 += (long)(Time.deltaTime * 1000);

            if (m_pressTime_1 > 5000)
            {
                if (m_pressTime > 1050)
                {
                    OnClickReduceTen(null);
                    m_pressTime -= 50;
                }
            }
            else
            {
                if (m_pressTime > 1100)
                {
                    OnClickReduceTen(null);
                    m_pressTime -= 100;
                }
            }
        }
        if (!isLoadPic)
        {
            isLoadPic = CMiscHelp.SetTextureIcon(m_Icon, m_BoxInfo.IconPath, m_Icon.transform.localScale);
        }
    }

    public override void OnPageShow()
    {
        base.OnPageShow();

        //下边一定要打开这两个函数
        //canChosie如果购买道具时为true（能选择钻石或者金币），
        //如果购买其他道具和兑换时为false(只能修改成钻石或者，如果绑定钻石不够再修改成钻石)
        ChooseBuyOrUse(m_BoxInfo.IsBuyOrUse, m_BoxInfo.isContribShop, m_BoxInfo.isDiamond, m_BoxInfo.IsBangzuan);
        // The five-argument overload runs after the four-argument one, so where they differ its
        // settings win. For gift boxes it shows the gift panel and returns before touching the
        // icons.
        ChooseBuyOrUse(m_BoxInfo.IsBuyOrUse, m_BoxInfo.isGift, m_BoxInfo.isContribShop, m_BoxInfo.isDiamond, m_BoxInfo.IsBangzuan);
        // InitBuyNum uses the m_type chosen in OnPageInit; OpenWnd then fills the title, name and
        // unit price and starts the icon load.
        InitBuyNum();
        OpenWnd();
        // Only gift boxes enable the input's collider, so only there can the field be tapped and
        // typed into; in every other case the count changes through the buttons.
        m_uiInputNum.GetComponent<BoxCollider>().enabled = m_BoxInfo.isGift ? true : false;
    }

    //初始化一个购买数量
    private void InitBuyNum()
    {
        // Starts at 1 if the player can afford one unit in m_type's currency, otherwise at 0; a
        // currency outside the three cases leaves m_intBuyNum as it was.
        switch (m_type)
        {
            case ZaldaDor.Logic.enumCurrencyType.BINDDIAMOND:
                {
                    if (CurrencyGetManager.CheckCurrencyState(enumCurrencyType.BINDDIAMOND, m_BoxInfo.Price))
                    {
                        m_intBuyNum = 1;
                    }
                    else
                    {
                        m_intBuyNum = 0;
                    }
                    break;
                }
            case ZaldaDor.Logic.enumCurrencyType.DIAMOND:
                {
                    if (CurrencyGetManager.CheckCurrencyState(enumCurrencyType.DIAMOND, m_BoxInfo.Price))
                    {
                        m_intBuyNum = 1;
                    }
                    else
                    {
                        m_intBuyNum = 0;
                    }
                    break;
                }

            case ZaldaDor.Logic.enumCurrencyType.GOLD:
                {
                    if (CurrencyGetManager.CheckCurrencyState(enumCurrencyType.GOLD, m_BoxInfo.Price))
                    {
                        m_intBuyNum = 1;
                    }
                    else
                    {
                        m_intBuyNum = 0;
                    }
                    break;
                }
            default:
                break;
        }
        // Limited-time items start at Count instead and also write it to the input box, which in
        // every other case keeps the "1" set in OnPageInit.
        if (m_BoxInfo.Itemtag == ItemTag.LIMTN)
        {
            m_intBuyNum = m_BoxInfo.Count;
            m_uiInputNum.text = m_intBuyNum.ToString();
        }
        SetLabelNum(m_intBuyNum);
    }

    //下边一定要打开这两个函数
    //_isBuy这个是判断购买还是使用的，如果为true（购买界面），如果为false（使用界面）
    //_isGuild这个是判断是否是公会需求的（包括军阶和公会的贡献点购买界面））
    //_isDiamond这个是判断图片样式是否是钻石的（白金钻石图标等）
    //_isDiamondOrBangzuan为false时显示钻石和绑钻的选择

    private void ChooseBuyOrUse(bool _isBuy, bool _isGuild,bool _isDiamond, bool _isDiamondOrBangzuan)
    {
        // Icon choice: the guild or contribution shop shows contribution icons; otherwise
        // isDiamond shows diamonds, a bound-diamond CashType shows bound diamonds, and anything
        // else shows gold.
        if (_isBuy)
        {//购买界面
            m_TafBuy.gameObject.SetActive(true);
            m_LabelUse.gameObject.SetActive(false);
            if (_isGuild)
            {
                ChangeSpriteToContrib();
            }
            else
            {
                if (_isDiamond)
                {
                    ChangeSpriteToDiamond();
                }
                else
                {
                    if (m_BoxInfo.CashType == (int)enumGIProType.enumGIProType_BindDiamond)
                    {
                        ChangeSpriteToBangzuan();
                    }
                    else
                    {
                        ChangeSpriteToGold();                        
                    }
                }
                // The payment-choice panel is hidden first and shown only when
                // _isDiamondOrBangzuan is false, with bound diamonds preselected through
                // OnClickChooseBangzuan, which also writes CashType to the controller. The guild
                // branch leaves the panel as it was.
                m_TafChooseDiamondOrBangzuan.gameObject.SetActive(false);
                if(!_isDiamondOrBangzuan)
                {
                    m_TafChooseDiamondOrBangzuan.gameObject.SetActive(true);
                    OnClickChooseBangzuan(null);
                }                
            }           
        }
        else
        {//使用界面
            // Use mode hides the price section and shows the confirmation text instead.
            m_TafBuy.gameObject.SetActive(false);
            m_LabelUse.gameObject.SetActive(true);
            m_LabelUse.text = CTextHelp.GetInstance().GetText("WndPackage_Prop_UseConfirm", string.Empty);
        }
    }

    private void ChooseBuyOrUse(bool _isBuy,bool isGift, bool _isGuild, bool _isDiamond, bool _isDiamondOrBangzuan)
    {

        // Gift boxes show the gift panel and its texts and move the name label. Buying also shows
        // and repositions the price section, while using hides both sections. The early return
        // skips the icon and payment-choice setup below.
        if (isGift)
        {
            m_TarGift.gameObject.SetActive(true);
            m_LabGiftdesc.text = m_BoxInfo.giftDesc;
            m_LabGiftnodice.text = CTextHelp.GetInstance().GetText(m_BoxInfo.giftNotice);
            if (_isBuy)
            {
                m_Name.transform.localPosition = new Vector3(-122,108,1);
                m_TafBuy.transform.localPosition = new Vector3(0,-10,0);
                m_TafBuy.gameObject.SetActive(true);
                m_LabelUse.gameObject.SetActive(false);
            }
            else
            {
                m_Name.transform.localPosition = new Vector3(-122, 108, 1);
                m_TafBuy.gameObject.SetActive(false);
                m_LabelUse.gameObject.SetActive(false);
            }
            return;
        }else
        { 
            // Boxes that are not gifts hide the gift panel, then follow the same steps as the
            // four-argument overload.
            m_TarGift.gameObject.SetActive(false);
        }

        if (_isBuy)
        {//购买界面
            m_TafBuy.gameObject.SetActive(true);
            m_LabelUse.gameObject.SetActive(false);
            if (_isGuild)
            {
                ChangeSpriteToContrib();
            }
            else
            {
                if (_isDiamond)
                {
                    ChangeSpriteToDiamond();
                }
                else
                {
                    if (m_BoxInfo.CashType == (int)enumGIProType.enumGIProType_BindDiamond)
                    {
                        ChangeSpriteToBangzuan();
                    }
                    else
                    {
                        ChangeSpriteToGold();
                    }
                }
                m_TafChooseDiamondOrBangzuan.gameObject.SetActive(false);
                if (!_isDiamondOrBangzuan)
                {
                    m_TafChooseDiamondOrBangzuan.gameObject.SetActive(true);
                    OnClickChooseBangzuan(null);
                }
            }
        }
        else
        {//使用界面
            m_TafBuy.gameObject.SetActive(false);
            m_LabelUse.gameObject.SetActive(true);
            m_LabelUse.text = CTextHelp.GetInstance().GetText("WndPackage_Prop_UseConfirm", string.Empty);
        }
    }

    //打开界面的操作，每个界面数据初始化
    private void OpenWnd()
    {
        // Titlename is a text key looked up through CTextHelp, while Name is shown as given.
        m_LabelTitleName.text = CTextHelp.GetInstance().GetText(m_BoxInfo.Titlename);

        m_Name.text = m_BoxInfo.Name;
        m_SinglePrice.text = m_BoxInfo.Price.ToString();
        isLoadPic = false;
    }

    private void SetLabelNum(int _Count)
    {
        m_CurrentNum.text = _Count.ToString();
        // Total is count times unit price, so 3 × 50 shows 150; the count itself goes into two
        // labels.
        m_AmountPrice.text = (_Count * m_BoxInfo.Price).ToString();
        m_LabelBuyNum.text = _Count.ToString();
    }

    //修改当前数据的函数

    private void ChangeNum(int _num)
    {
        // Clamps in order: at least 1, then at most MaxCount, then at most Count when recycling or
        // in use mode, then at most LimtnCount for limited-time items. The upper bounds come last,
        // so a bound of 0 yields 0. For example, use mode with Count 3 and a request of 5 gives 3.
        // Hitting a bound clears the matching hold flag.
        m_intBuyNum = _num;
        if (m_intBuyNum < 1)
        {//不允许减到1以下
            m_intBuyNum = 1;
            IsOnClickReduce = false;
        }
        if (m_intBuyNum > m_BoxInfo.MaxCount)
        {//选择的不能超过配置的数量
            m_intBuyNum = m_BoxInfo.MaxCount;
            IsOnClickIncrease = false;
        }
        if (m_BoxInfo.isRecycle && m_intBuyNum > m_BoxInfo.Count)
        {//如果是回收状态，选择的不能超过现有的数量
            m_intBuyNum = m_BoxInfo.Count;
            IsOnClickIncrease = false;
        }
        if (!m_BoxInfo.IsBuyOrUse && m_intBuyNum > m_BoxInfo.Count)
        {//使用状态，最大的数量只能是拥有的数量
            m_intBuyNum = m_BoxInfo.Count;
            IsOnClickIncrease = false;
        }
        if (m_BoxInfo.Itemtag == ItemTag.LIMTN && m_intBuyNum > m_BoxInfo.LimtnCount)
        {//如果是限时道具，购买的数量不能超过当前剩余的数量
            m_intBuyNum = m_BoxInfo.LimtnCount;
            IsOnClickIncrease = false;
        }
        // Labels and input box are both rewritten, so the next plus or minus parse starts from the
        // clamped value.
        SetLabelNum(m_intBuyNum);
        m_uiInputNum.text = m_intBuyNum.ToString();
    }
    //当单击按钮一件的时候执行当前函数
    void OnClickReductOne(GameObject go)
    {
        // Reads the input box rather than m_intBuyNum, so a typed value becomes the base;
        // int.Parse throws if the text is not a number.
        m_intBuyNum = int.Parse(m_uiInputNum.text);
        ChangeNum(--m_intBuyNum);
    }
    //单击减10个的时候执行的函数
    void OnClickReduceTen(GameObject go)
    {
        // The ten-steps work on m_intBuyNum directly, which ChangeNum keeps equal to the input
        // text.
        ChangeNum(m_intBuyNum -= 10);
    }
    //单机加1个的时候调用的函数
    void OnClickIncreaseOne(GameObject go)
    {
        m_intBuyNum = int.Parse(m_uiInputNum.text);
        ChangeNum(++m_intBuyNum);
    }
    //单击加10个的时候执行的函数
    void OnClickIncreaseTen(GameObject go)
    {
        ChangeNum(m_intBuyNum += 10);
    }
    //单击最大值的时候调用的函数
    void OnClickIncreaseMax(GameObject go)
    {
        // Requests MaxCount and lets ChangeNum apply the lower recycle, use and limited-time
        // bounds.
        ChangeNum(m_BoxInfo.MaxCount);
    }
    //在购买界面单机确认按钮执行的函数
    void OnClickConfirm(GameObject go)
    {
        // Confirm sends the input text's value, clamped for gift boxes; unreadable text keeps
        // m_intBuyNum.
        int num;
        if (!int.TryParse(m_uiInputNum.text, out num))
        {
            num = m_intBuyNum;
        }
        if (m_BoxInfo.isGift)
        {
            ChangeNum(num);
        }
        else
        {
            m_intBuyNum = num;
        }
        // Amount is written before IsOnClickConfirm is called, so that call sees this count.
        ChooseBuyUseNumBoxController.GetInstance().Amount = m_intBuyNum;
        ChooseBuyUseNumBoxController.GetInstance().IsOnClickConfirm();
    }
    //在购买界面选择是否购买时选择不购买执行的函数
    void OnClickClose(GameObject go)
    {
        // OnDestroy clears m_BoxInfo and resets the controller's CashType before the cancel is
        // reported.
        OnDestroy();
        ChooseBuyUseNumBoxController.GetInstance().OnClickCancelAndExit();
    }
    //选择金币钻石或者绑钻的函数
    void OnClickChooseDIamond(GameObject go)
    {
        // The choice is stored in the controller's CashType, and the green marker shows which of
        // the two options is selected.
        ChooseBuyUseNumBoxController.GetInstance().CashType = (int)enumGIProType.enumGIProType_Diamond;
        ChangeSpriteToDiamond();
        m_BtnGreenDiamond.gameObject.SetActive(true);
        m_BtnGreenBangzuan.gameObject.SetActive(false);
    }
    void OnClickChooseBangzuan(GameObject go)
    {
        ChooseBuyUseNumBoxController.GetInstance().CashType = (int)enumGIProType.enumGIProType_BindDiamond;
        ChangeSpriteToBangzuan();
        m_BtnGreenDiamond.gameObject.SetActive(false);
        m_BtnGreenBangzuan.gameObject.SetActive(true);
    }
    //修改购买界面的两个金币图标函数
    void ChangeSpriteToGold()
    {
        m_GoldIconLeft.spriteName = "goldIcon";
        m_GoldIconRight.spriteName = "goldIcon";
    }
    //修改购买界面的两个钻石图标的函数
    void ChangeSpriteToDiamond()
    {
        m_GoldIconLeft.spriteName = "icon_diamond";
        m_GoldIconRight.spriteName = "icon_diamond";
    }
    //修改购买界面的两个绑定钻石图标的函数
    void ChangeSpriteToBangzuan()
    {
        m_GoldIconLeft.spriteName = "icon_bangzuan";
        m_GoldIconRight.spriteName = "icon_bangzuan";
    }
    //修改购买界面的两个贡献点图标的函数
    void ChangeSpriteToContrib()
    {
        // Contribution icons come from another atlas, so the atlas, scale and position are
        // replaced as well; the gold, diamond and bound-diamond swaps change only sprite names and
        // do not undo this.
        m_GoldIconLeft.atlas = GetAtlas("ui/personal/Guild/Guild");
        m_GoldIconLeft.transform.localScale = new Vector3(30, 30, 0);
        m_GoldIconLeft.transform.localPosition = new Vector3(-73,34,-20);
        m_GoldIconLeft.spriteName = "GXD";

        m_GoldIconRight.atlas = GetAtlas("ui/personal/Guild/Guild");
        m_GoldIconRight.transform.localScale = new Vector3(30, 30, 0);
        m_GoldIconRight.transform.localPosition = new Vector3(136, 34, -20);
        m_GoldIconRight.spriteName = "GXD";
    }
    private UIAtlas GetAtlas(string path)
    {
        // Returns null when the resource is missing or is not a GameObject, since the as-cast
        // yields null.
        GameObject pObject = ZaldaDor.IHelp.GetResManager().CreateResource(path, false) as GameObject;
        if (null != pObject)
        {
            return pObject.GetComponent<UIAtlas>();
        }
        return null;
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        m_BoxInfo = null;
        // Resets the shared CashType so the next box does not start from this box's payment
        // choice.
        ChooseBuyUseNumBoxController.GetInstance().CashType = 0;
    }
    #endregion
}
