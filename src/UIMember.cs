/*
 * Drives a membership panel. OnPageInit caches the child widgets once. Update then polls
 * MemberManager and the main role's net properties every frame, and calls InitUI when mbship_lv,
 * the manager's Changed flag or ExperienceMbShip changes. InitUI builds the panel from mMyLevel:
 * the shown tier page, badge, chest texture, price label and the one visible purchase button, and
 * TryShowDiscountUI adds the discounted price when ExperienceMbShip is 1. The BY, HJ and ZS
 * handlers switch pages 1 to 3 through ShowPage, and the buy, continue and update handlers read
 * the mPage and m_PriceIndex left by the last switch to pass a recharge id, price string and title
 * to MemberManager.Buy.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;

using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;
using ZaldaDor.Logic;

/// <summary>
/// A MonoBehaviour, so Unity calls Update each frame. Every widget field is null until OnPageInit
/// has run, so OnPageInit must come before InitUI, ShowPage, OnPageShow or Update touches them.
/// </summary>
public class uiMember : MonoBehaviour
{
    /// <summary>
    /// Tier badge at the top. It is hidden for level 0, and InitUI sets it to the BY, HJ or ZS
    /// texture for levels 1 to 3.
    /// </summary>
    UITexture mTopTitle;

    /// <summary>
    /// Shown only in InitUI's level-0 branch and hidden for every member level.
    /// </summary>
    GameObject mNotMember;
    GameObject mYouAre;
    /// <summary>
    /// Shows mLeftTime, which Update builds from LeftDay or LeftHour. InitUI activates it only for
    /// member levels.
    /// </summary>
    UILabel mLabelLeftTime;

    /// <summary>
    /// Always shows the even-indexed entry of the current tier's pair in mPrice (0, 2 or 4),
    /// whatever ExperienceMbShip is. The odd entry only reaches the buy handlers through
    /// m_PriceIndex.
    /// </summary>
    UILabel mLabelPrice;
    //2015-8-13  4.2会员功能增加返现元宝
    UILabel memberReturn;
    /// <summary>
    /// Three return-gift slots filled from MemberManager.memberReturn by LoadGiftIcon.
    /// GetMemberReturnInfo and OnPageInit set their visibility through HideGiftIcon.
    /// </summary>
    uiAwardUnit[] memberReturnGift;
    //end
    UILabel memberLevelTip;
    /// <summary>
    /// Holds the NotMember text for level 0 and mLeftTime for levels 1 to 3.
    /// </summary>
    UILabel memberLeftDays;

    /// <summary>
    /// Six comma-separated entries, two per page. Index 2*(page-1) is used when ExperienceMbShip is
    /// not 1 and the next index when it is. Update replaces the whole string with
    /// MemberManager.Price when Changed is set. With this starting value, page 3 and
    /// ExperienceMbShip 1 select Split(',')[5], which is "88".
    /// </summary>
    string mPrice = "18,12,78,40,168,88";
    /// <summary>
    /// Tier image beside the description list. ShowPage sets it to the BY, HJ or ZS texture for
    /// pages 1, 2 and 3.
    /// </summary>
    UITexture mLeftTitle;
    /// <summary>
    /// Tab objects. Each has children HJYQ and HJYQ1 that ShowPage toggles in opposite states, so
    /// only the tab matching the current page shows HJYQ.
    /// </summary>
    GameObject mBtnBY;
    GameObject mBtnHJ;
    GameObject mBtnZS;
    /// <summary>
    /// Update-time or experience tip label. Its text and visibility are rewritten by InitUI,
    /// TryShowDiscountUI and every tab handler, so the last of these calls decides what is shown.
    /// </summary>
    UILabel mLabelUpdateTime;

    GameObject m_CloseBtn;
    /// <summary>
    /// Four purchase buttons that _ShowBtn switches so that at most one is active.
    /// </summary>
    GameObject mBtnBuy;
    GameObject mBtnContinue;
    GameObject mBtnUpdate;
    GameObject mBtnBuyGray;
    /// <summary>
    /// Current page, 1 to 3. It starts at 1, so an OnClickBY before any ShowPage returns at once.
    /// The buy handlers, the tab early-returns and GetMemberReturnInfo all read it.
    /// </summary>
    int mPage = 1;

	//theright
	
	GameObject mIcon_1_1;
	GameObject mIcon_1_2;
	GameObject mIcon_1_3;

	GameObject mIcon_2_1;
	GameObject mIcon_2_2;
	GameObject mIcon_2_3;

    GameObject mIcon_3_1;
	GameObject mIcon_3_2;
	GameObject mIcon_3_3;

	/// <summary>
	/// The label grid mirrors the icon fields above it: the first digit is the page that shows it
	/// and the second is the slot under right/1 to right/3. ShowPage activates only the current
	/// page's three labels and fills them from keys member_&lt;page&gt;_&lt;slot&gt;_label.
	/// </summary>
	UILabel mLabel_1_1;
	UILabel mLabel_1_2;
	UILabel mLabel_1_3;

	UILabel mLabel_2_1;
	UILabel mLabel_2_2;
	UILabel mLabel_2_3;

    UILabel mLabel_3_1;
	UILabel mLabel_3_2;
	UILabel mLabel_3_3;


    /// <summary>
    /// Gift button texture, chosen by language code and tier. For a language other than
    /// CN_SIMPLIFIED, EN, THAI or EN_CN the previous texture stays.
    /// </summary>
    UITexture mChest;

    //list
    DMListView mDMListView;
    
    /// <summary>
    /// Last mbship_lv that was seen. Because it starts at 0, Update's level check only triggers
    /// InitUI once the role's level differs from 0. Until then InitUI runs only through Changed or
    /// an ExperienceMbShip change.
    /// </summary>
    int mMyLevel = 0;
    /// <summary>
    /// Null until Update first handles MemberManager.Changed. InitUI copies it into mLabelLeftTime
    /// and memberLeftDays.
    /// </summary>
    string mLeftTime;
    /// <summary>
    /// Index into mPrice's split entries that the buy handlers use. InitUI and the tab handlers set
    /// it, so a purchase uses the pair of the page selected last. It stays 0 until one of them
    /// runs.
    /// </summary>
    int m_PriceIndex = 0;


    /// <summary>
    /// Whole-day counts set in Update by integer division of MemberManager's seconds by
    /// ONE_DAY_SECOND, plus 1. If ONE_DAY_SECOND were 86400, 90000 seconds would give 1 + 1 = 2,
    /// and 0 seconds would still give 1.
    /// </summary>
    private int UpdateTime_OneStep = 0;
    private int UpdateTime_TwoStep = 0;

    /// <summary>
    /// Copy of MemberManager.GetState. A value of 0 enables the gift button's UIButtonMessage and
    /// UIButtonScale and shows button 1. Any other value disables both components and shows button
    /// 3 instead.
    /// </summary>
    int mGetState = 0;

    /// <summary>
    /// Price string and title handed to MemberManager.Buy. Every ShowPage rewrites mBuyTitle, and
    /// each buy handler rewrites mBuyPrice just before calling Buy.
    /// </summary>
    string mBuyPrice = "";
    string mBuyTitle = "";
    int mBuyId = 0;
    /// <summary>
    /// String forms of the step day counts. InitUI copies both for level 1 and only the one-step
    /// value for level 2. The tab handlers pass them as the argument of member_update_des2.
    /// </summary>
    string updateTime_oneStep = "0";
    string updateTime_twoStep = "0";

    /// <summary>
    /// Makes OnPageInit run its lookups only once per component instance.
    /// </summary>
    private bool isPageInit = false;

    /// <summary>
    /// Number of gift slots. LoadGiftIcon and HideGiftIcon never go past it, even when memberReturn
    /// holds more awards.
    /// </summary>
    static readonly int MAX_LEN = 3;

    /// <summary>
    /// Chooses which single purchase button _ShowBtn leaves visible.
    /// </summary>
    enum enumBtnState
    {
        enumBtnState_Buy = 0,
        enumBtnState_Continue,
        enumBtnState_Update,
        enumBtnState_BuyGray,
    }


    /// <summary>
    /// Children of buttongetgift that InitUI swaps on mGetState. Button 2 is never shown or hidden
    /// here; only its collider is switched, and it is enabled only when the parent's
    /// UIButtonMessage is disabled.
    /// </summary>
    GameObject NotGetButton2;
    GameObject NotGetButton1;
    GameObject NotGet_Lable;
    
    GameObject AfterGetButton3;


    /// <summary>
    /// Shown together with m_discountPrice only while ExperienceMbShip is 1; TryShowDiscountUI
    /// hides both otherwise.
    /// </summary>
    Transform m_lineRoot;
    UILabel m_discountPrice;
    /// <summary>
    /// Last seen ExperienceMbShip. OnPageShow refreshes it, and Update compares it every frame to
    /// rerun InitUI when it changes.
    /// </summary>
    int m_memberShipState = 0;

    GameObject AfterGet_Lable;
    /// <summary>
    /// Looks up every child widget by its hierarchy path, sets up the list and gift slots, and
    /// applies the channel-level hiding. Any later call returns at once. A path that is not found
    /// makes FindChild return null, and the chained .gameObject or GetComponent access then throws.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
            return;

        isPageInit = true;

        m_CloseBtn = transform.FindChild("Panal/bg/BG").gameObject;

        mDMListView = transform.FindChild("GameObject/PanelList").GetComponent<DMListView>();
        mTopTitle = transform.FindChild("Panal/uiRootMin/title/CurrentLevel").GetComponent<UITexture>();
        mNotMember = transform.FindChild("Panal/uiRootMin/title/Llabel").gameObject;
        mYouAre = transform.FindChild("Panal/uiRootMin/title/YouAre").gameObject;
        mLabelLeftTime = transform.FindChild("Panal/uiRootMin/title/LeftTime").GetComponent<UILabel>();

        mLabelPrice = transform.FindChild("Panal/uiRootMin/label/LlabelPrice").GetComponent<UILabel>();
        mLeftTitle = transform.FindChild("Panal/uiRootMin/LEFT/CurrentLevel").GetComponent<UITexture>();
        mBtnBY = transform.FindChild("Panal/uiRootMin/YQ/BY").gameObject;
        mBtnHJ = transform.FindChild("Panal/uiRootMin/YQ/HJ").gameObject;
        mBtnZS = transform.FindChild("Panal/uiRootMin/YQ/ZS").gameObject;

        mLabelUpdateTime = transform.FindChild("Panal/uiRootMin/label/Llabel").GetComponent<UILabel>();

        mBtnBuy = transform.FindChild("Panal/uiRootMin/buttonbuy").gameObject;
        mBtnContinue = transform.FindChild("Panal/uiRootMin/buttoncontinue").gameObject;
        mBtnUpdate = transform.FindChild("Panal/uiRootMin/buttonupdate").gameObject;
        mBtnBuyGray = transform.FindChild("Panal/uiRootMin/buttonbuygray").gameObject;


        // the right ....
		mIcon_1_1 = transform.FindChild("Panal/uiRootMin/right/1/icon_1_1").gameObject;
		mIcon_1_2 = transform.FindChild("Panal/uiRootMin/right/2/icon_1_2").gameObject;
		mIcon_1_3 = transform.FindChild("Panal/uiRootMin/right/3/icon_1_3").gameObject;
		
		mIcon_2_1 = transform.FindChild("Panal/uiRootMin/right/1/icon_2_1").gameObject;
		mIcon_2_2 = transform.FindChild("Panal/uiRootMin/right/2/icon_2_2").gameObject;
		mIcon_2_3 = transform.FindChild("Panal/uiRootMin/right/3/icon_2_3").gameObject;
		
		mIcon_3_1 = transform.FindChild("Panal/uiRootMin/right/1/icon_3_1").gameObject;
		mIcon_3_2 = transform.FindChild("Panal/uiRootMin/right/2/icon_3_2").gameObject;
		mIcon_3_3 = transform.FindChild("Panal/uiRootMin/right/3/icon_3_3").gameObject;
		
		mLabel_1_1 = transform.FindChild("Panal/uiRootMin/right/1/Llabel_1_1").GetComponent<UILabel>();
		mLabel_1_2 = transform.FindChild("Panal/uiRootMin/right/2/Llabel_1_2").GetComponent<UILabel>();
		mLabel_1_3 = transform.FindChild("Panal/uiRootMin/right/3/Llabel_1_3").GetComponent<UILabel>();
		
		mLabel_2_1 = transform.FindChild("Panal/uiRootMin/right/1/Llabel_2_1").GetComponent<UILabel>();
		mLabel_2_2 = transform.FindChild("Panal/uiRootMin/right/2/Llabel_2_2").GetComponent<UILabel>();
		mLabel_2_3 = transform.FindChild("Panal/uiRootMin/right/3/Llabel_2_3").GetComponent<UILabel>();
		
		mLabel_3_1 = transform.FindChild("Panal/uiRootMin/right/1/Llabel_3_1").GetComponent<UILabel>();
		mLabel_3_2 = transform.FindChild("Panal/uiRootMin/right/2/Llabel_3_2").GetComponent<UILabel>();
        mLabel_3_3 = transform.FindChild("Panal/uiRootMin/right/3/Llabel_3_3").GetComponent<UILabel>();

        mChest = transform.FindChild("Panal/uiRootMin/buttongetgift/button").GetComponent<UITexture>();

        memberLevelTip = transform.FindChild("Panal/uiRootMin/Llabel 1").GetComponent<UILabel>();
        memberLeftDays = transform.FindChild("Panal/uiRootMin/Llabel 2").GetComponent<UILabel>(); 

        // The list layout is set here, before ShowDesc first fills it.
        mDMListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        mLeftTitle.holdScale = true;

        NotGetButton2 = transform.FindChild("Panal/uiRootMin/buttongetgift/button 2").gameObject;
        NotGetButton1 = transform.FindChild("Panal/uiRootMin/buttongetgift/button 1").gameObject;
        NotGet_Lable = transform.FindChild("Panal/uiRootMin/buttongetgift/Member_LabelItem_012").gameObject;

        AfterGetButton3 = transform.FindChild("Panal/uiRootMin/buttongetgift/button 3").gameObject;
        AfterGet_Lable = transform.FindChild("Panal/uiRootMin/buttongetgift/Member_LabelItem_013").gameObject;

        memberReturn = transform.FindChild("Panal/uiRootMin/memberreturn").GetComponent<UILabel>();
        m_lineRoot = CMiscHelp.GetChildComponent<Transform>(transform, "Panal/uiRootMin/label/root");
        m_discountPrice = CMiscHelp.GetChildComponent<UILabel>(transform, "Panal/uiRootMin/discountPrice/LlabelPrice");
        // Three fixed slots matching MAX_LEN; paths g1, g2 and g3 map to indices 0, 1 and 2.
        memberReturnGift = new uiAwardUnit[MAX_LEN];
        memberReturnGift[0] = CMiscHelp.GetChildComponent<uiAwardUnit>(transform, "Panal/uiRootMin/giftRoot/g1");
        memberReturnGift[1] = CMiscHelp.GetChildComponent<uiAwardUnit>(transform, "Panal/uiRootMin/giftRoot/g2");
        memberReturnGift[2] = CMiscHelp.GetChildComponent<uiAwardUnit>(transform, "Panal/uiRootMin/giftRoot/g3");

        // All gift slots start hidden until GetMemberReturnInfo finds return awards.
        HideGiftIcon(0);

        // Applies when the server config reports a valid proxy and the channel value DisableMember
        // converts to a nonzero int, with 0 passed to ToInt as the fallback. In that case the tier
        // tip, days left, both price groups and all four purchase buttons are hidden.
        if (CNetServerConfig.GetInstance().IsValidProxy() && CMiscHelp.ToInt(CChannelManager.GetInstance().GetChannelVal("DisableMember"), 0) != 0)
        {
            CMiscHelp.SetActive(memberLevelTip, false);
            CMiscHelp.SetActive(memberLeftDays, false);
            CMiscHelp.SetActive(transform.FindChild("Panal/uiRootMin/discountPrice"), false);
            CMiscHelp.SetActive(transform.FindChild("Panal/uiRootMin/label"), false);

            CMiscHelp.SetActive(mBtnBuy, false);
            CMiscHelp.SetActive(mBtnContinue, false);
            CMiscHelp.SetActive(mBtnUpdate, false);
            CMiscHelp.SetActive(mBtnBuyGray, false);
        }


    }

    /// <summary>
    /// Shows only the button for the given state. It repeats OnPageInit's proxy and DisableMember
    /// check, so once membership is disabled for the channel, no later InitUI or tab call can bring
    /// a button back.
    /// </summary>
    void _ShowBtn(enumBtnState state)
    {
        if (CNetServerConfig.GetInstance().IsValidProxy() && CMiscHelp.ToInt(CChannelManager.GetInstance().GetChannelVal("DisableMember"), 0) != 0)
        {
            CMiscHelp.SetActive(mBtnBuy, false);
            CMiscHelp.SetActive(mBtnContinue, false);
            CMiscHelp.SetActive(mBtnUpdate, false);
            CMiscHelp.SetActive(mBtnBuyGray, false);
            return;
        }

        // Each comparison is true for only one button. For example, state Update activates
        // mBtnUpdate and hides the other three.
        CMiscHelp.SetActive(mBtnBuy, enumBtnState.enumBtnState_Buy == state);
        CMiscHelp.SetActive(mBtnContinue, enumBtnState.enumBtnState_Continue == state);
        CMiscHelp.SetActive(mBtnUpdate, enumBtnState.enumBtnState_Update == state);
        CMiscHelp.SetActive(mBtnBuyGray, enumBtnState.enumBtnState_BuyGray == state);
    }

    /// <summary>
    /// Rebuilds the panel for mMyLevel from 0 to 3. It sets the gift button state, badge, chest
    /// texture, page, purchase button, price label, return request and tier text, then calls
    /// TryShowDiscountUI and settles the update label. A level outside 0 to 3 skips every tier
    /// branch, and TryShowDiscountUI still runs with index 1.
    /// </summary>
    public void InitUI()
    {
        // Page passed to TryShowDiscountUI. It stays 1 unless a tier branch changes it.
        int index = 1;
        // Re-read here because InitUI also runs after level or experience changes that do not pass
        // through Update's Changed block.
        mGetState = MemberManager.GetInstance().GetState;

        if (mGetState == 0)
        {
            NotGetButton1.SetActive(true);
            NotGet_Lable.SetActive(true);
            AfterGetButton3.SetActive(false);
            AfterGet_Lable.SetActive(false);
            transform.FindChild("Panal/uiRootMin/buttongetgift").gameObject.GetComponent<UIButtonMessage>().enabled = true;
            transform.FindChild("Panal/uiRootMin/buttongetgift").gameObject.GetComponent<UIButtonScale>().enabled = true;
            NotGetButton2.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            NotGetButton1.SetActive(false);
            AfterGetButton3.SetActive(true);
            AfterGet_Lable.SetActive(true);
            NotGet_Lable.SetActive(false);
            transform.FindChild("Panal/uiRootMin/buttongetgift").gameObject.GetComponent<UIButtonMessage>().enabled = false;
            transform.FindChild("Panal/uiRootMin/buttongetgift").gameObject.GetComponent<UIButtonScale>().enabled = false;
            NotGetButton2.GetComponent<BoxCollider>().enabled = true;
        }
        // Non-member case. Page 1 opens with the Buy button, and RequestMemberReturn(1) asks for
        // page 1's return data.
        if (mMyLevel == 0)
        {
            mNotMember.SetActive(true);
            // string.Compare returns 0 only on an exact match. Each level repeats this chain, and
            // only the texture suffix differs: none for levels 0 and 1, _HJ for level 2, _ZS for
            // level 3.
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/member/lqflbutton");
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/member/lqflbutton");
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/member/lqflbutton");
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/member/lqflbutton");
            }
        

            // The badge, marker and time label are hidden for non-members. The time text is still
            // written below, so it is already current if the label is shown later.
            CMiscHelp.SetActive(mTopTitle, false);
            mYouAre.SetActive(false);
            mLabelLeftTime.gameObject.SetActive(false);

            mLabelLeftTime.text = mLeftTime;
            ShowPage(1);
            index = 1;
            _ShowBtn(enumBtnState.enumBtnState_Buy);

            if (mPrice != "")
            {
                // ExperienceMbShip 1 selects the second entry of page 1's pair, and any other
                // value selects the first. With the starting mPrice these are "12" and "18".
                if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
                {
                    m_PriceIndex = 1;
                }
                else 
                {
                    m_PriceIndex = 0;
                }

                // The visible price always uses entry 0, whatever m_PriceIndex is. A discounted
                // figure, if any, comes from TryShowDiscountUI in m_discountPrice.
                string text = string.Format(CTextHelp.GetInstance().GetText("member_price"), CMiscHelp.ToMoneyFormat(mPrice.Split(',')[0]));
                mLabelPrice.text = text;

                string strDes = CMiscHelp.ToMoneyFormat(mPrice.Split(',')[m_PriceIndex]);

            }

            mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_des1");
            // The return label itself is only rewritten in Update, once MemberManager sets
            // isNeedUpdateMemberReturn.
            MemberManager.GetInstance().RequestMemberReturn(1);
            memberLevelTip.text = "";
            memberLeftDays.text = CTextHelp.GetInstance().GetText("NotMember");
        }
        else if (mMyLevel == 1)
        {
            // Level 1 opens on the same page 1 and chest textures as a non-member, but shows the
            // badge, marker and time, and Continue replaces Buy.
            mNotMember.SetActive(false);
            CMiscHelp.SetActive(mTopTitle, true);
            mTopTitle.mainTexture = CMiscHelp.GetDestinationRes("ui/member/BY") as Texture;
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/member/lqflbutton");
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/member/lqflbutton");
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/member/lqflbutton");
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/member/lqflbutton");
            }

            mYouAre.SetActive(true);
            mLabelLeftTime.gameObject.SetActive(true);

            mLabelLeftTime.text = mLeftTime;
            // Both step strings are refreshed for level 1, because OnClickHJ formats the one-step
            // value and OnClickZS formats the two-step value for this level.
            updateTime_oneStep = UpdateTime_OneStep.ToString();
            updateTime_twoStep = UpdateTime_TwoStep.ToString();
            ShowPage(1);
            index = 1;
            _ShowBtn(enumBtnState.enumBtnState_Continue);

            mLabelLeftTime.gameObject.SetActive(true);

            if (mPrice != "")
            {
                if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
                {
                    m_PriceIndex = 1 ;
                }
                else
                {
                    m_PriceIndex = 0;
                }

               string text =  string.Format(CTextHelp.GetInstance().GetText("member_price"), CMiscHelp.ToMoneyFormat(mPrice.Split(',')[0]));
               mLabelPrice.text = text;

               string strcDes = CMiscHelp.ToMoneyFormat(mPrice.Split(',')[m_PriceIndex]);

            }

            mLabelUpdateTime.text = string.Format(CTextHelp.GetInstance().GetText("member_update_des1"));
            MemberManager.GetInstance().RequestMemberReturn(1);
            memberLevelTip.text = CTextHelp.GetInstance().GetText("baiyinMember");
            memberLeftDays.text = mLeftTime;
        }
        else if (mMyLevel == 2)
        {
            // Level 2 opens page 2 with the _HJ chest textures. Only the one-step string is
            // refreshed, and OnClickZS formats it for level 2.
            mNotMember.SetActive(false);
            CMiscHelp.SetActive(mTopTitle, true);

            mTopTitle.mainTexture = CMiscHelp.GetDestinationRes("ui/member/HJ") as Texture;
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/member/lqflbutton_HJ");
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/member/lqflbutton_HJ");
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/member/lqflbutton_HJ");
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/member/lqflbutton_HJ");
            }


            mYouAre.SetActive(true);
            mLabelLeftTime.gameObject.SetActive(true);

            mLabelLeftTime.text = mLeftTime;
            updateTime_oneStep = UpdateTime_OneStep.ToString();
            ShowPage(2);
            index = 2;
            _ShowBtn(enumBtnState.enumBtnState_Continue);

            mLabelLeftTime.gameObject.SetActive(true);

            if (mPrice != "")
            {
                if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
                {
                    // Page 2's pair is entries 2 and 3.
                    m_PriceIndex = 3;
                }
                else
                {
                    m_PriceIndex = 2;
                }

                string text = string.Format(CTextHelp.GetInstance().GetText("member_price"), CMiscHelp.ToMoneyFormat(mPrice.Split(',')[2]));
                mLabelPrice.text = text;

                string text1 = CMiscHelp.ToMoneyFormat(mPrice.Split(',')[m_PriceIndex]);
            }

            // Level 2 is the only level whose update text takes a day count when the panel is
            // built. Its argument is updateTime_oneStep.
            mLabelUpdateTime.text = string.Format(CTextHelp.GetInstance().GetText("member_update_des2"), updateTime_oneStep);

            MemberManager.GetInstance().RequestMemberReturn(2);
            memberLevelTip.text = CTextHelp.GetInstance().GetText("huangjinMember");
            memberLeftDays.text = mLeftTime;
        }
        else if (mMyLevel == 3)
        {
            // Level 3 opens page 3 with the _ZS chest textures, and neither step string is
            // refreshed.
            mNotMember.SetActive(false);
            CMiscHelp.SetActive(mTopTitle, true);

            mTopTitle.mainTexture = CMiscHelp.GetDestinationRes("ui/member/ZS") as Texture;
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/member/lqflbutton_ZS");
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/member/lqflbutton_ZS");
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/member/lqflbutton_ZS");
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/member/lqflbutton_ZS");
            }

            mYouAre.SetActive(true);
            mLabelLeftTime.gameObject.SetActive(true);

            mLabelLeftTime.text = mLeftTime;
            ShowPage(3);
            index = 3;
            _ShowBtn(enumBtnState.enumBtnState_Continue);

            mLabelLeftTime.gameObject.SetActive(true);

            if (mPrice != "")
            {
                if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
                {
                    // Page 3's pair is entries 4 and 5.
                    m_PriceIndex = 5;
                }
                else
                {
                    m_PriceIndex = 4;
                }

                string text = string.Format(CTextHelp.GetInstance().GetText("member_price"), CMiscHelp.ToMoneyFormat(mPrice.Split(',')[4]));
                mLabelPrice.text = text;

                string text1 = CMiscHelp.ToMoneyFormat(mPrice.Split(',')[m_PriceIndex]);
            }

            mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_des1");
            MemberManager.GetInstance().RequestMemberReturn(3);
            memberLevelTip.text = CTextHelp.GetInstance().GetText("zuanshiMember");
            memberLeftDays.text = mLeftTime;
        }

        // Runs after the tier branch, so when ExperienceMbShip is 1 its Buy button and experience
        // tier tip replace what the branch just set.
        TryShowDiscountUI(index);
        /*2015-8-12 4.3 添加预告，屏蔽会员刷新时间段*/
        mLabelUpdateTime.gameObject.SetActive(false);
        /*end*/

        /*2015-9-28 4.4体验会员优惠款式界面修改*/
        if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
        {
            // The two checks are complementary. With ExperienceMbShip 1 the label shows the
            // experience text; otherwise it ends hidden, replacing the visibility
            // TryShowDiscountUI left.
            mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_desTY");
            CMiscHelp.SetActive(mLabelUpdateTime, true);
        }
        if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
        {
            mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_desTY");
            CMiscHelp.SetActive(mLabelUpdateTime, false);
        }    
        /*end*/   

    }

    /// <summary>
    /// When ExperienceMbShip is 1, fills m_discountPrice from CMiscConfig by page and language,
    /// forces the Buy button, and shows the line root and the experience tip. Otherwise it hides
    /// the discount price and line root. EN and THAI read a float key and CN_SIMPLIFIED reads an
    /// int key. For example, page 2 in EN shows ExprienceMemberDiscountHJ, or 5.99 when that key is
    /// absent.
    /// </summary>
    private void TryShowDiscountUI(int page)
    {
        if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
        {
            int price = 0;
            float price_fl = 0f;
            // A page outside 1 to 3 leaves both price and price_fl at 0.
            if (page == 1)
            {
                /*2015-9-18国际平台设置为美元*/
                if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
                    price_fl = CMiscConfig.GetInstance().GetFloat("ExprienceMemberDiscountBY", 0.99f);
                /*end*/

                if(string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                    price = CMiscConfig.GetInstance().GetInt("ExprienceMemberDiscount1", 12);
            }
            if (page == 2)
            {
                /*2015-9-18国际平台设置为美元*/
                if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
                    price_fl = CMiscConfig.GetInstance().GetFloat("ExprienceMemberDiscountHJ", 5.99f);
                /*end*/

                if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                    price = CMiscConfig.GetInstance().GetInt("ExprienceMemberDiscount2", 40);
            }
            if (page == 3)
            {
                /*2015-9-18国际平台设置为美元*/
                if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
                    price_fl = CMiscConfig.GetInstance().GetFloat("ExprienceMemberDiscountZS", 12.99f);
                /*end*/

                if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                    price = CMiscConfig.GetInstance().GetInt("ExprienceMemberDiscount3", 88);
            }

            /*2015-9-18国际平台设置为美元*/
            if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0 || string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
                m_discountPrice.text = string.Format(CTextHelp.GetInstance().GetText("member_price"), price_fl.ToString());
            /*end*/

            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                m_discountPrice.text = string.Format(CTextHelp.GetInstance().GetText("member_price"), price.ToString());


            // Buy is forced even for members, so an experience holder sees a purchase button on
            // every tier opened.
            _ShowBtn(enumBtnState.enumBtnState_Buy);
            mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_desTY");
            CMiscHelp.SetActive(m_discountPrice, true);
            CMiscHelp.SetActive(m_lineRoot, true);
            CMiscHelp.SetActive(mLabelUpdateTime, true);
            memberLevelTip.text = CTextHelp.GetInstance().GetText("tiyanMember", "tiyanMember");
        }
        else
        {
            // Without the experience flag the discount widgets are hidden and the update label is
            // shown. InitUI and the tab handlers may hide the label again afterwards.
            CMiscHelp.SetActive(m_lineRoot, false);
            CMiscHelp.SetActive(m_discountPrice, false);
            CMiscHelp.SetActive(mLabelUpdateTime, true);
        }
    }

    /// <summary>
    /// Builds the return-bonus line for mPage and, as a side effect, sets which gift slots are
    /// visible. Players with FirstRecharge 0 get memberreturn_firstbuy. Others get
    /// memberreturn_continuebuy only when mbship_lv is 1, 2 or 3. Both formats receive the tier
    /// text as the first argument and an empty string as the second.
    /// </summary>
    string GetMemberReturnInfo()
    {
        string text = "";
        //1.判断是否是第一次购买会员
        int firstRecharge = IHelp.GetMainRole().GetNetProperty().GetInt("FirstRecharge", 0);
        string str_blank = "";

        // str_blank stays empty for a page outside 1 to 3.
        if (mPage == 1)
        {
            str_blank = CTextHelp.GetInstance().GetText("memberreturn_baiyin");
        }
        else if (mPage == 2)
        {
            str_blank = CTextHelp.GetInstance().GetText("memberreturn_huangjin");
        }
        else if (mPage == 3)
        {
            str_blank = CTextHelp.GetInstance().GetText("memberreturn_zuanshi");
        }

        // An empty list returns before HideGiftIcon is called, so the slots keep whatever
        // visibility they had.
        List<CAwardItem> awardReturns = MemberManager.GetInstance().memberReturn;
        //如果没有专属礼包则认为活动已经结束
        if (awardReturns.Count == 0)
            return "";

        // A player who has recharged but has no membership level leaves text empty, which hides
        // every slot below.
        if (firstRecharge != 0)
        {
            int memberShip = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
            if (memberShip == 1 || memberShip == 2 || memberShip == 3)
            {
                text = string.Format(CTextHelp.GetInstance().GetText("memberreturn_continuebuy"), str_blank, "");
            }
        }
        else
        {
            text = string.Format(CTextHelp.GetInstance().GetText("memberreturn_firstbuy"), str_blank, "");
        }


        //现在时间在活动范围内的时候，显示可多购买的礼包
        if (!string.IsNullOrEmpty(text))
        {
            // Shows as many slots as there are awards, capped at three by MAX_LEN, then fills
            // them. For example, two awards show g1 and g2 and hide g3.
            HideGiftIcon(awardReturns.Count);
            LoadGiftIcon();
        }
        else
        {
            HideGiftIcon(0);
        }
        return text;
    }

    /// <summary>
    /// Copies up to MAX_LEN awards into the slots in list order. A null slot is skipped rather than
    /// compacted, so its award is not shown in another slot.
    /// </summary>
    void LoadGiftIcon()
    {
        List<CAwardItem> awardReturns = MemberManager.GetInstance().memberReturn;
        for(int i=0;i<awardReturns.Count&&i<MAX_LEN;i++)
        {
            if(memberReturnGift[i] == null)
                continue;

            memberReturnGift[i].SetData(awardReturns[i]);
        }
    }

    /// <summary>
    /// Makes slot i visible only when i is less than showCount. A value of 0 hides all three, and
    /// any value of 3 or more shows all three.
    /// </summary>
    void HideGiftIcon(int showCount)
    {
        for(int i = 0 ; i<MAX_LEN;++i)
        {
            CMiscHelp.SetActive(memberReturnGift[i],(i<showCount));
        }
    }

	/// <summary>
	/// Switches the visible tier to page 1, 2 or 3. It rebuilds the description list first, records
	/// mPage, sets the side image and tab highlights, shows that page's three icons and labels, and
	/// sets mBuyTitle. A value outside 1 to 3 clears the list and stores mPage but changes no other
	/// widget.
	/// </summary>
	void ShowPage( int page )
	{
        ShowDesc(page);

        // Stored before the branches. The buy handlers, tab early-returns and GetMemberReturnInfo
        // read this value.
        mPage = page;
		if( page == 1 )
		{
            CMiscHelp.SetActive(mLeftTitle, true);
			mLeftTitle.mainTexture = CMiscHelp.GetDestinationRes("ui/member/BY") as Texture;
            // Only the current page's tab has HJYQ active and HJYQ1 inactive; the other two tabs
            // are the reverse.
            mBtnBY.transform.FindChild("HJYQ").gameObject.SetActive(true);
            mBtnBY.transform.FindChild("HJYQ1").gameObject.SetActive(false);

            mBtnHJ.transform.FindChild("HJYQ").gameObject.SetActive(false);
            mBtnHJ.transform.FindChild("HJYQ1").gameObject.SetActive(true);

            mBtnZS.transform.FindChild("HJYQ").gameObject.SetActive(false);
            mBtnZS.transform.FindChild("HJYQ1").gameObject.SetActive(true);


			//the right
			mIcon_1_1.SetActive(true);
			mIcon_1_2.SetActive(true);
			mIcon_1_3.SetActive(true);

			mIcon_2_1.SetActive(false);
			mIcon_2_2.SetActive(false);
			mIcon_2_3.SetActive(false);

            mIcon_3_1.SetActive(false);
			mIcon_3_2.SetActive(false);
			mIcon_3_3.SetActive(false);

			mLabel_1_1.gameObject.SetActive(true);
			mLabel_1_1.text = CTextHelp.GetInstance().GetText("member_1_1_label");
			mLabel_1_2.gameObject.SetActive(true);
			mLabel_1_2.text = CTextHelp.GetInstance().GetText("member_1_2_label");
			mLabel_1_3.gameObject.SetActive(true);	
			mLabel_1_3.text = CTextHelp.GetInstance().GetText("member_1_3_label");

			mLabel_2_1.gameObject.SetActive(false);
			mLabel_2_2.gameObject.SetActive(false);
			mLabel_2_3.gameObject.SetActive(false);

			mLabel_3_1.gameObject.SetActive(false);
			mLabel_3_2.gameObject.SetActive(false);
			mLabel_3_3.gameObject.SetActive(false);



            // Used as the title argument of the next MemberManager.Buy call.
            mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_1");
		}
		else if( page == 2 )
		{
            CMiscHelp.SetActive(mLeftTitle, true);
			mLeftTitle.mainTexture = CMiscHelp.GetDestinationRes("ui/member/HJ") as Texture;
            mBtnBY.transform.FindChild("HJYQ").gameObject.SetActive(false);
            mBtnBY.transform.FindChild("HJYQ1").gameObject.SetActive(true);

            mBtnHJ.transform.FindChild("HJYQ").gameObject.SetActive(true);
            mBtnHJ.transform.FindChild("HJYQ1").gameObject.SetActive(false);

            mBtnZS.transform.FindChild("HJYQ").gameObject.SetActive(false);
            mBtnZS.transform.FindChild("HJYQ1").gameObject.SetActive(true);

			//the right
			mIcon_1_1.SetActive(false);
			mIcon_1_2.SetActive(false);
			mIcon_1_3.SetActive(false);
			
			mIcon_2_1.SetActive(true);
			mIcon_2_2.SetActive(true);
			mIcon_2_3.SetActive(true);

			mIcon_3_1.SetActive(false);
			mIcon_3_2.SetActive(false);
			mIcon_3_3.SetActive(false);


			mLabel_1_1.gameObject.SetActive(false);
			mLabel_1_2.gameObject.SetActive(false);
			mLabel_1_3.gameObject.SetActive(false);

			mLabel_2_1.gameObject.SetActive(true);
			mLabel_2_1.text = CTextHelp.GetInstance().GetText("member_2_1_label");
			mLabel_2_2.gameObject.SetActive(true);
			mLabel_2_2.text = CTextHelp.GetInstance().GetText("member_2_2_label");
			mLabel_2_3.gameObject.SetActive(true);
			mLabel_2_3.text = CTextHelp.GetInstance().GetText("member_2_3_label");

			mLabel_3_1.gameObject.SetActive(false);
			mLabel_3_2.gameObject.SetActive(false);
			mLabel_3_3.gameObject.SetActive(false);


            mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_2");
		}
		else if( page == 3 )
		{
            CMiscHelp.SetActive(mLeftTitle, true);
			mLeftTitle.mainTexture = CMiscHelp.GetDestinationRes("ui/member/ZS") as Texture;
            mBtnBY.transform.FindChild("HJYQ").gameObject.SetActive(false);
            mBtnBY.transform.FindChild("HJYQ1").gameObject.SetActive(true);

            mBtnHJ.transform.FindChild("HJYQ").gameObject.SetActive(false);
            mBtnHJ.transform.FindChild("HJYQ1").gameObject.SetActive(true);

            mBtnZS.transform.FindChild("HJYQ").gameObject.SetActive(true);
            mBtnZS.transform.FindChild("HJYQ1").gameObject.SetActive(false);


			//the right
			mIcon_1_1.SetActive(false);
			mIcon_1_2.SetActive(false);
			mIcon_1_3.SetActive(false);
			
			mIcon_2_1.SetActive(false);
			mIcon_2_2.SetActive(false);
			mIcon_2_3.SetActive(false);
			
			mIcon_3_1.SetActive(true);
			mIcon_3_2.SetActive(true);
			mIcon_3_3.SetActive(true);
			


			mLabel_1_1.gameObject.SetActive(false);
			mLabel_1_2.gameObject.SetActive(false);
			mLabel_1_3.gameObject.SetActive(false);
			
			mLabel_2_1.gameObject.SetActive(false);
			mLabel_2_2.gameObject.SetActive(false);
			mLabel_2_3.gameObject.SetActive(false);
			
			mLabel_3_1.gameObject.SetActive(true);
			mLabel_3_1.text = CTextHelp.GetInstance().GetText("member_3_1_label");
			mLabel_3_2.gameObject.SetActive(true);
			mLabel_3_2.text = CTextHelp.GetInstance().GetText("member_3_2_label");
			mLabel_3_3.gameObject.SetActive(true);
            mLabel_3_3.text = CTextHelp.GetInstance().GetText("member_3_3_label");
			

            mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_3"); 
		}
    }

    /// <summary>
    /// Requests fresh member info, hides the avatar and the chat button, and binds the close
    /// handler. The handler is assigned with =, so repeated calls replace it instead of stacking.
    /// It also snapshots ExperienceMbShip, so Update only reacts to later changes. It needs
    /// m_CloseBtn, which OnPageInit sets.
    /// </summary>
    void OnPageShow()
    {
        MemberManager.GetInstance().RequestMemberInfo();
        CMiscHelp.SetAvatarVisible(false);
        CChatManager.GetInstance().SetOpenChatBtnVisible(false);
        UIEventListener.Get(m_CloseBtn).onClick = CloseOnClick;

        m_memberShipState = IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0);
    }

    /// <summary>
    /// Shows the chat button again after OnPageShow hid it.
    /// </summary>
    public void OnPageHide()
    {
        CChatManager.GetInstance().SetOpenChatBtnVisible(true);
    }

    /// <summary>
    /// Level 0 only gets the member_get_error hint. A member sends two separate CDataArray
    /// messages, 971 and then 972, flushing and logging each.
    /// </summary>
    void OnClickGift()
    {

        if( mMyLevel == 0 )
        {
            string text = CTextHelp.GetInstance().GetText("member_get_error");
            CMsgManager.GetInstance().PushHint(text, false);
        }
        else
        {
            CDataArray mData = new CDataArray();
            mData.Push(971);
            mData.Flush();
            //gift
            IHelp.GetLogManager().Log("get member gift");

            CDataArray mData2 = new CDataArray();
            mData2.Push(972);
            mData2.Flush();
                //daimond
            IHelp.GetLogManager().Log("get member daimond");


        }
    }

    /// <summary>
    /// Tab handler for page 1 that returns if page 1 is already shown. It sets m_PriceIndex and the
    /// price label, reruns the discount overlay, then picks the button by mMyLevel: Buy for level
    /// 0, Continue for level 1 (Buy when ExperienceMbShip is 1), and BuyGray for levels 2 and 3.
    /// </summary>
    void OnClickBY()
    {
        if (mPage == 1)
            return;

        ShowPage(1);

        if (mPrice != "")
        {
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
            {
                m_PriceIndex = 1;
            }
            else
            {
                m_PriceIndex = 0;
            }
            mLabelPrice.text = string.Format(CTextHelp.GetInstance().GetText("member_price"), CMiscHelp.ToMoneyFormat(mPrice.Split(',')[0]));

            string text1 = CMiscHelp.ToMoneyFormat(mPrice.Split(',')[m_PriceIndex]);

            // This call is inside the empty-price guard. With an empty mPrice, the discount
            // widgets keep the previous page's state and m_PriceIndex is not updated.
            TryShowDiscountUI(mPage);
        }
        if( mMyLevel == 0 )
        {
            _ShowBtn(enumBtnState.enumBtnState_Buy);
            
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/member/lqflbutton");
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/member/lqflbutton");
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/member/lqflbutton");
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/member/lqflbutton");
            }

            /*2015-8-13 4.2 会员优化 已经不再使用这个按钮了，用于体验会员的显示*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
            {
                mLabelUpdateTime.gameObject.SetActive(false);
            }    
            /*end*/
        }
        else if( mMyLevel == 1 )
        {
            _ShowBtn(enumBtnState.enumBtnState_Continue);
            mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_des1");

                /*2015-8-11 4.2 体验会员功能添加*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
            {
                _ShowBtn(enumBtnState.enumBtnState_Buy);

                mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_desTY");
            }
                /*end*/
        }
        else if( mMyLevel == 2 )
        {
            // BuyGray's click only shows the member_buy_error1 hint, so levels 2 and 3 cannot
            // start a purchase from page 1.
            _ShowBtn(enumBtnState.enumBtnState_BuyGray);
        }
        else if( mMyLevel == 3 )
        {
            _ShowBtn(enumBtnState.enumBtnState_BuyGray);
        }

        // Requests return data for page 1. The label changes later in Update when the manager
        // raises its flag.
        MemberManager.GetInstance().RequestMemberReturn(1);

        // For any member, the update label ends hidden unless ExperienceMbShip is 1.
        if (mMyLevel >= 1)
        {
            /*2015-8-13 4.2 体验会员功能*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
            {
                mLabelUpdateTime.gameObject.SetActive(false);
            }
            /*end*/
        }
    }

    /// <summary>
    /// Tab handler for page 2. Level 0 gets Buy and the _HJ chest textures. Level 1 gets Update
    /// with the one-step day text. Level 2 gets Continue, and level 3 gets BuyGray.
    /// ExperienceMbShip 1 turns level 1's button into Buy with the experience text.
    /// </summary>
    void OnClickHJ()
    {
        if (mPage == 2)
            return;

        ShowPage(2);

        if (mPrice != "")
        {
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
            {
                m_PriceIndex = 3;
            }
            else
            {
                m_PriceIndex = 2;
            }
            mLabelPrice.text = string.Format(CTextHelp.GetInstance().GetText("member_price"), CMiscHelp.ToMoneyFormat(mPrice.Split(',')[2]));

            string text1 = CMiscHelp.ToMoneyFormat(mPrice.Split(',')[m_PriceIndex]);

            TryShowDiscountUI(mPage);
        }
        if( mMyLevel == 0 )
        {
           _ShowBtn(enumBtnState.enumBtnState_Buy);

            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/member/lqflbutton_HJ");
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/member/lqflbutton_HJ");
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/member/lqflbutton_HJ");
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/member/lqflbutton_HJ");
            }

            /*2015-8-13 4.2 会员优化 已经不再使用这个按钮了，用于体验会员的显示*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
            {
                mLabelUpdateTime.gameObject.SetActive(false);
            }
            /*end*/
        }
        else if( mMyLevel == 1 )
        {
            _ShowBtn(enumBtnState.enumBtnState_Update);
            // For example, UpdateTime_OneStep 3 becomes updateTime_oneStep "3" once InitUI runs at
            // level 1, and that value fills member_update_des2's placeholder.
            mLabelUpdateTime.text = string.Format(CTextHelp.GetInstance().GetText("member_update_des2"), updateTime_oneStep);

            /*2015-8-11 4.2 体验会员功能添加*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
            {
                _ShowBtn(enumBtnState.enumBtnState_Buy);

                mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_desTY");
            }
                /*end*/
        }
        else if( mMyLevel == 2 )
        {
            _ShowBtn(enumBtnState.enumBtnState_Continue);
        }
        else if( mMyLevel == 3 )
        {
            _ShowBtn(enumBtnState.enumBtnState_BuyGray);
        }

        MemberManager.GetInstance().RequestMemberReturn(2);

        // Levels 2 and 3 end with the update label hidden unless ExperienceMbShip is 1.
        if (mMyLevel >= 2)
        {
            /*2015-8-13 4.2 会员优化 已经不再使用这个按钮了，用于体验会员的显示*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
            {
                mLabelUpdateTime.gameObject.SetActive(false);
            }
            /*end*/
        }
    }

    /// <summary>
    /// Tab handler for page 3. Levels 1 and 2 both get Update, and level 3 gets Continue. The
    /// update text uses the two-step days for level 1 and the one-step days for level 2; the last
    /// block of this method sets the level-2 text.
    /// </summary>
    void OnClickZS()
    {
        if (mPage == 3)
            return;

        ShowPage(3);

        // Unlike the other two page handlers, this one sets the index before the empty-price
        // guard; a non-empty mPrice must still hold six entries, or the Split index throws.
        if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
        {
            m_PriceIndex = 5;
        }
        else
        {
            m_PriceIndex = 4;
        }
        if (mPrice != "")
        {
            mLabelPrice.text = string.Format(CTextHelp.GetInstance().GetText("member_price"), CMiscHelp.ToMoneyFormat(mPrice.Split(',')[4]));

            string text1 = CMiscHelp.ToMoneyFormat(mPrice.Split(',')[m_PriceIndex]);

            TryShowDiscountUI(mPage);
        }

        if (mMyLevel == 0)
        {
            // Level 0 gets Buy and the _ZS chest textures, like the other tabs' level-0 paths.
            _ShowBtn(enumBtnState.enumBtnState_Buy);
    
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/CN_SIMPLIFIED/ui/member/lqflbutton_ZS");
            }
            else if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN/ui/member/lqflbutton_ZS");
            }
            else if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/THAI/ui/member/lqflbutton_ZS");
            }
            else if (string.Compare("EN_CN", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                mChest.mainTexture = IResourceManager.GetInstance().GetTexture("Localization/EN_CN/ui/member/lqflbutton_ZS");
            }


            /*2015-8-13 4.2 会员优化 已经不再使用这个按钮了，用于体验会员的显示*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
            {
                mLabelUpdateTime.gameObject.SetActive(false);
            }
            /*end*/
        }
        else if (mMyLevel == 1)
        {
            _ShowBtn(enumBtnState.enumBtnState_Update);
            // Level 1 uses the two-step day string, which InitUI only fills at level 1.
            mLabelUpdateTime.text = string.Format(CTextHelp.GetInstance().GetText("member_update_des2"), updateTime_twoStep);

            /*2015-8-11 4.2 体验会员功能添加*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) == 1)
            {
                _ShowBtn(enumBtnState.enumBtnState_Buy);
                mLabelUpdateTime.text = CTextHelp.GetInstance().GetText("member_update_desTY");
            }
            /*end*/
        }
        else if (mMyLevel == 2)
        {
            // Level 2 gets Update, but its day text is set only by the block at the end of this
            // method.
            _ShowBtn(enumBtnState.enumBtnState_Update);
        }
        else if( mMyLevel == 3 )
        {
            _ShowBtn(enumBtnState.enumBtnState_Continue);
        }

        MemberManager.GetInstance().RequestMemberReturn(3);


        if (mMyLevel >= 3)
        {
            /*2015-8-13 4.2 会员优化 已经不再使用这个按钮了，用于体验会员的显示*/
            if (IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
            {
                mLabelUpdateTime.gameObject.SetActive(false);
            }
            /*end*/
        }

        /*2015-8-12 4.3 引用新会员升级时间*/
        if (mMyLevel == 2 && IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0) != 1)
        {
            // For level 2 the text takes updateTime_oneStep, whereas level 1 above uses
            // updateTime_twoStep. The text is set, but the label's visibility stays as set earlier
            // in this method.
            mLabelUpdateTime.text = string.Format(CTextHelp.GetInstance().GetText("member_update_des2"), updateTime_oneStep);
        }    
        /*end*/
    }


	/// <summary>
	/// Maps mPage to Silver, Gold or Diamond, with any other page treated as Diamond. It takes
	/// mPrice entry m_PriceIndex as the price and buys with type 1. For example, page 2 with
	/// ExperienceMbShip 0 leaves index 2, which is "78" for the starting mPrice.
	/// </summary>
	void OnClickBuy()
	{
		if( mPage == 1 )
		{
            mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Silver);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];

            Buy(mBuyId, 1);
		}
		else if( mPage == 2 )
		{
            mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Gold);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];

            Buy(mBuyId, 1);
		}
		else 
		{
            mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Diamond);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];

            Buy(mBuyId, 1);
		}
	}

	/// <summary>
	/// The single path to MemberManager.Buy, which also passes mPage, mBuyPrice and mBuyTitle. Type
	/// is 1 from OnClickBuy, 2 from OnClickContinue and 3 from OnClickUpdate, and callers set
	/// mBuyId and mBuyPrice first.
	/// </summary>
	void Buy(int id, int type)
	{
        MemberManager.GetInstance().Buy(id, type, mPage, mBuyPrice, mBuyTitle);
	}

	/// <summary>
	/// Same page-to-level mapping and price lookup as OnClickBuy, but sent as type 2.
	/// </summary>
	void OnClickContinue()
	{
		if( mPage == 1 )
		{
			mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Silver);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];
            Buy(mBuyId, 2);
		}
		else if( mPage == 2 )
		{
			mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Gold);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];
            Buy(mBuyId, 2);
		}
		else 
		{
			mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Diamond);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];
            Buy(mBuyId, 2);
		}
	}

	/// <summary>
	/// Acts only on pages 2 and 3. A page-1 click does nothing; InitUI and the tab handlers never
	/// show the Update button on page 1.
	/// </summary>
	void OnClickUpdate()
	{
		if( mPage == 2 )
		{
			mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Gold);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];
            Buy(mBuyId, 3);
          
		}
		else if( mPage == 3 )
		{
			mBuyId = MemberManager.GetInstance().GetMemberRechargeID(enumMemberLevel.Diamond);
            mBuyPrice = mPrice.Split(',')[m_PriceIndex];
            Buy(mBuyId, 3);
			
		}
	
	}

    /// <summary>
    /// The gray button only pushes a hint and never reaches MemberManager.Buy.
    /// </summary>
    private void OnClickBuyGray()
    {
        string text = CTextHelp.GetInstance().GetText("member_buy_error1");
        CMsgManager.GetInstance().PushHint(text, false);
    }

    /// <summary>
    /// Bound to m_CloseBtn in OnPageShow. It hides the member page through the window controller.
    /// </summary>
    void CloseOnClick(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Member);
    }

    /// <summary>
    /// Clears the list, reads the line count from the text key member_&lt;page&gt;_des_count, sizes
    /// the list, and fills child i's label from member_&lt;page&gt;_&lt;i+1&gt;, then scrolls to
    /// the top. For example, a count text of "4" on page 2 fills keys member_2_1 to member_2_4.
    /// int.Parse throws if the count text is not a plain integer.
    /// </summary>
    void ShowDesc(int page)
    {
        mDMListView.DeleteAll();

        if (page == 1)
        {
            int count = int.Parse(CTextHelp.GetInstance().GetText("member_1_des_count"));
            mDMListView.SetCount(count);

            for (int i = 0; i < count; ++i)
            {
                mDMListView.GetChild(i).FindChild("label").GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("member_1_" + (i + 1));
            }
        }

        if (page == 2)
        {
            int count = int.Parse(CTextHelp.GetInstance().GetText("member_2_des_count"));
            mDMListView.SetCount(count);

            for (int i = 0; i < count; ++i)
            {
                mDMListView.GetChild(i).FindChild("label").GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("member_2_" + (i + 1));
            }
        }

        if (page == 3)
        {
            int count = int.Parse(CTextHelp.GetInstance().GetText("member_3_des_count"));
            mDMListView.SetCount(count);

            for (int i = 0; i < count; ++i)
            {
                mDMListView.GetChild(i).FindChild("label").GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("member_3_" + (i + 1));
            }
        }
        mDMListView.MoveToBegin();
    }

    /// <summary>
    /// Polls four sources each frame, in this order: the return flag, mbship_lv,
    /// MemberManager.Changed and ExperienceMbShip. Several can fire in the same frame, and each
    /// calls InitUI. The Changed block copies the price, times and gift state before its own
    /// InitUI, so that call sees the new data.
    /// </summary>
    void Update()
    {
        // The flag is cleared here, and the return label and gift slots are refreshed.
        if (MemberManager.GetInstance().isNeedUpdateMemberReturn)
        {
            MemberManager.GetInstance().isNeedUpdateMemberReturn = false;
            memberReturn.text = GetMemberReturnInfo();
        }

        // A level change rebuilds at once. Prices and times may still be from the last Changed
        // until the manager raises that flag.
        int myLevel = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
        if (myLevel != mMyLevel)
        {
            mMyLevel = myLevel;
            InitUI();
        }

        if( MemberManager.GetInstance().Changed )
        {
            MemberManager.GetInstance().Changed = false;
            // Replaced as a whole. The buy handlers index it with m_PriceIndex, which assumes six
            // entries.
            mPrice = MemberManager.GetInstance().Price;
            // Strictly more than one day left shows days through member_left_time1. Exactly one
            // day or less shows hours through member_left_time2.
            if( MemberManager.GetInstance().LeftTime > MemberManager.ONE_DAY_SECOND )
            {
                mLeftTime = string.Format(CTextHelp.GetInstance().GetText("member_left_time1"), MemberManager.GetInstance().LeftDay);
            }
            else
            {
                mLeftTime = string.Format(CTextHelp.GetInstance().GetText("member_left_time2"), MemberManager.GetInstance().LeftHour);
            }

            // Integer division drops the partial day, and the +1 counts it as a whole one. A value
            // just under one day therefore gives 0 + 1 = 1.
            UpdateTime_OneStep = MemberManager.GetInstance().UpdateTime_OneStep / MemberManager.ONE_DAY_SECOND + 1;
            UpdateTime_TwoStep = MemberManager.GetInstance().UpdateTime_TwoStep / MemberManager.ONE_DAY_SECOND + 1;
            mGetState = MemberManager.GetInstance().GetState;
            InitUI();
        }

        // Catches experience membership starting or ending without a level change, and rebuilds so
        // that the prices, buttons and discount widgets follow.
        if (m_memberShipState != IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0))
        {
            m_memberShipState = IHelp.GetMainRole().GetNetProperty().GetInt("ExperienceMbShip", 0);
            InitUI();
        }
    }
}
