/*
 * Runs a couples page that shows two linked users, their Qinmidu progress toward a gift, three
 * gift rewards and the separation controls. OnPageInit must run first: it caches every widget by
 * transform path, and Init then redraws the whole page from a CoupleInfo. Update retries photo and
 * gift-icon loads each frame until the helpers report success. When RefreshInfo or
 * InitLoveValueAdd flags a change, Update counts the Qinmidu label up and then calls
 * InitOtherUIValue. The page keeps mCoupleInfo by reference and writes back Qinmidu, LoverLevel,
 * TreeTag, QinmiduDay and FirstRemoveUserId, so callers sharing that object see the changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net;

/// <summary>
/// All widget fields stay null until OnPageInit runs, so any handler called before it throws a
/// NullReferenceException.
/// </summary>
public class uiCouples : MonoBehaviour
{
	private UITexture mTexture1;
	private UITexture mTexture2;
    private UILabel mLabel1Name;
    private UILabel mLabel2Name;
	private UISprite mSprite1Vip;
    private UISprite mSprite2Vip;
    private UILabel mLoveLevel;
    private UILabel mLoveLevelDes;
    private UILabel mLabelQinmidu;
    private UILabel mLabelDayLimit;
	private UISprite mBtnUseLoveFruit;
	private UILabel mLabelLoveDay;
	private UILabel mLabelPartnerDay;

	private GameObject mRemove;
	private GameObject mRestore;
	private GameObject mBRemoved;
	private UILabel mmLabelBTimer;
	private UILabel mLabelSeparate;	//解除的时候的时间分割文字

	private GameObject mShuihu;
	private GameObject mEffect;
	private UILabel mLabelTimer;
	private UILabel mLabelProgress;
	private GameObject mGift;
	private GameObject mGiftLabel;
	/// <summary>
	/// Seconds left in the separation countdown; ShowTimer lowers it by one on each call.
	/// </summary>
	int mTimer = 0;

	private CoupleInfo mCoupleInfo;
    /// <summary>
    /// Set true once GetCustomUserPhoto reports the avatar is in place; while false, Update keeps
    /// calling it every frame.
    /// </summary>
    private bool mPhotoReadyNan = false;
    private bool mPhotoReadyNv = false;

	//礼物领取相关
	private GameObject mGiftDetail;
	private GameObject mBar;
	private GameObject mBar1;
	private GameObject mDetailLabel;
	private GameObject mDetailBtn;
	private UITexture mTextureDetail1;
	private UILabel mNum1;
	private UILabel mNum2;
	private UILabel mNum3;
	private UILabel mTitle;
	/// <summary>
	/// Each of the three flags stops Update from reloading an item icon once SetTextureIcon has
	/// returned true.
	/// </summary>
	private bool mLoaded1 = false;	//防止多次加载图片
    private UITexture mTextureDetail2;
	private bool mLoaded2 = false;
	private UITexture mTextureDetail3;
	private bool mLoaded3 = false;
	/// <summary>
	/// Icon paths are set in Init for item rewards only, so Update can retry the same path if the
	/// first load did not succeed.
	/// </summary>
	string path1;
	string path2;
	string path3;
    private UILabel mDetailLabelProgress;

	private GameObject mLoveHis;
	//伴侣相关
	private GameObject mTitleLover;	//爱人的名称标题
	private GameObject mTitlePartner;	//伴侣的名称标题
	private GameObject mDayPartner;	//伴侣的天数标题

	/// <summary>
	/// Guards OnPageInit so the transform lookups and original positions are taken only once.
	/// </summary>
	private bool isPageInit;
	private AmountWnd amountWnd;
	/// <summary>
	/// Start value of the Qinmidu count animation; after each animation it becomes the value just
	/// reached.
	/// </summary>
	private int oldLoveValue;
	/// <summary>
	/// Set by RefreshInfo and InitLoveValueAdd; cleared by Update when the shown count reaches the
	/// stored Qinmidu.
	/// </summary>
	private bool needAddLoveValue;
	/// <summary>
	/// Added to mCoupleInfo.QinmiduDay by InitOtherUIValue when the count animation finishes.
	/// </summary>
	private int targetAddLoveValue;
	/// <summary>
	/// Time the current count animation has been running, in seconds, taken from Time.deltaTime.
	/// </summary>
	private float timeoneSecond;
	private UILabel m_shareLabel;
	private UISprite mHeadBox1;
	private UISprite mHeadBox2;
	/// <summary>
	/// Positions are recorded once so Init can offset from them on every call without the shifts
	/// adding up.
	/// </summary>
	private Vector3 m_org_LabelName1Pos;
	private Vector3 m_org_Vip1Pos;
	private Vector3 m_org_LabelName2Pos;
	private Vector3 m_org_Vip2Pos;
	private UILabel m_Label01;
	private UILabel m_Label02;

    /// <summary>
    /// transform.Find returns null for a path that is not in the hierarchy, and the chained
    /// .gameObject or GetComponent then throws, so these paths must match the prefab exactly.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            //礼物领取相关
            mBar = transform.Find("couplesGift 1/Pannel/bar/bar2").gameObject;

            mTexture1 = transform.Find("Panel/Avatar/avatar/avata").GetComponent<UITexture>();
            mTexture2 = transform.Find("Panel/Avatar/avatar/avata1").GetComponent<UITexture>();
            mHeadBox1 = transform.Find("Panel/Avatar/avatar/box").GetComponent<UISprite>();
            mHeadBox2 = transform.Find("Panel/Avatar/avatar/box1").GetComponent<UISprite>();
            mLabel1Name = transform.Find("Panel/Avatar/GameObject/LabelNan").GetComponent<UILabel>();
            mLabel2Name = transform.Find("Panel/Avatar/GameObject/LabelNv").GetComponent<UILabel>();
            mSprite1Vip = transform.Find("Panel/Avatar/GameObject/VipNan").GetComponent<UISprite>();
            mSprite2Vip = transform.Find("Panel/Avatar/GameObject/VipNv").GetComponent<UISprite>();

            mLoveLevel = transform.Find("Panel/details/LabelLoveLevel").GetComponent<UILabel>();
            mLoveLevelDes = transform.Find("Panel/details/LabelLoveDes").GetComponent<UILabel>();
            mLabelQinmidu = transform.Find("Panel/details/LabelQinmidu").GetComponent<UILabel>();
            mLabelDayLimit = transform.Find("Panel/details/todayLimit").GetComponent<UILabel>();
			mBtnUseLoveFruit = transform.Find("Panel/details/UseLoveFruit").GetComponent<UISprite>();
			mLabelLoveDay = transform.Find("Panel/details/LoveContainer/LabelLoveDay").GetComponent<UILabel>();
			mLabelPartnerDay = transform.Find("Panel/details/ParnterContainer/LabelLoveDay").GetComponent<UILabel>();

			mRemove = transform.Find("Panel/btn_removeButton").gameObject;
			mRestore = transform.Find("Panel/btn_restoreButton").gameObject;
			mBRemoved = transform.Find("Panel/btn_bRemoved").gameObject;
			mmLabelBTimer = transform.Find("Panel/btn_bRemoved/Label").GetComponent<UILabel>();
			mLabelSeparate = transform.Find("Panel/btn_bRemoved/LabelSeparate").GetComponent<UILabel>();
			mShuihu = transform.Find("Panel/Kettle/btn_gift").gameObject;
			mEffect = transform.Find("Panel/Kettle/effects").gameObject;

			mLabelTimer = transform.Find("Panel/btn_restoreButton/root/Label").GetComponent<UILabel>();
			mLabelProgress = transform.Find("Panel/GameObject/Label").GetComponent<UILabel>();
			mGift = transform.Find("Panel/gift").gameObject;
			mGiftLabel = transform.Find("Panel/GameObject").gameObject;

			mGiftDetail = transform.Find("couplesGift 1").gameObject;
			mBar = transform.Find("couplesGift 1/Pannel/bar/bar2").gameObject;
			mBar1 = transform.Find("couplesGift 1/Pannel/bar/bar1").gameObject;
			mDetailLabel = transform.Find("couplesGift 1/Pannel/NR").gameObject;
			mDetailBtn = transform.Find("couplesGift 1/Pannel/getButton").gameObject;
			mTextureDetail1 = transform.Find("couplesGift 1/Pannel/gift1/GameObject").GetComponent<UITexture>();
			mNum1 = transform.Find("couplesGift 1/Pannel/gift1/title").GetComponent<UILabel>();
			mNum2 = transform.Find("couplesGift 1/Pannel/gift2/title").GetComponent<UILabel>();
			mNum3 = transform.Find("couplesGift 1/Pannel/gift3/title").GetComponent<UILabel>();
			mTitle = transform.Find("couplesGift 1/Pannel/title").GetComponent<UILabel>();

			mTextureDetail2 = transform.Find("couplesGift 1/Pannel/gift2/GameObject").GetComponent<UITexture>();
			mTextureDetail3 = transform.Find("couplesGift 1/Pannel/gift3/GameObject").GetComponent<UITexture>();
            mDetailLabelProgress = transform.Find("couplesGift 1/Pannel/bar/value").GetComponent<UILabel>();

			//爱情记录的按钮
			mLoveHis = transform.Find("Panel/AnchorTR/btn_Foot").gameObject;

			mTitleLover = transform.Find("Panel/AnchorTL/titleLover").gameObject;
			mTitlePartner = transform.Find("Panel/AnchorTL/titlePartner").gameObject;
			mDayPartner = transform.Find("Panel/details/ParnterContainer").gameObject;

			m_shareLabel = transform.Find ("Panel/shareBtn/root/ShareLabel").GetComponent<UILabel> ();

			// The static texts come from the text table and are set only on this first call.
			mDetailLabel.GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("Wnd_Couples_couplesGift 1_NR");
			mTitle.text = CTextHelp.GetInstance().GetText("Wnd_Couples_couplesGift 1_title");
			mLabelSeparate.text = CTextHelp.GetInstance().GetText("Wnd_Couples_btn_bRemoved_LabelSeparate");

            m_Label01 = CMiscHelp.GetChildComponent<UILabel>(this.transform, "Panel/details/Disactive/Disactive/Disactive/Wnd_Couples_LabelItem_000");
            m_Label02 = CMiscHelp.GetChildComponent<UILabel>(this.transform, "Panel/details/Disactive/Disactive/Disactive/Wnd_Couples_LabelItem_001");
            
            // These must be read before Init moves the name labels and VIP icons; Init always
            // measures from them.
            m_org_LabelName1Pos = this.mLabel1Name.transform.localPosition;
            m_org_Vip1Pos = this.mSprite1Vip.transform.localPosition;
            m_org_LabelName2Pos = this.mLabel2Name.transform.localPosition;
            m_org_Vip2Pos = this.mSprite2Vip.transform.localPosition;
        }

    }


    // Use this for initialization
    void Awake()
    {
        // Resets the count animation so it does not start before any data arrives.
        oldLoveValue = 0;
        timeoneSecond = 0f;
        needAddLoveValue = false;
    }

    void OnEnable()
    {
        // Re-enabling the page clears both flags, so Update asks for both photos again.
        mPhotoReadyNan = false;
        mPhotoReadyNv = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing can be drawn until Init or SetCoupleInfo_AfterGetGift has given the page a
        // CoupleInfo.
        if (mCoupleInfo == null)
        {
            return;
        }

        // GetCustomUserPhoto returns whether the texture is ready, and the flag keeps the call
        // repeating until it is.
        if (!mPhotoReadyNan)
        {
            mPhotoReadyNan = CMiscHelp.GetCustomUserPhoto(mTexture1, mCoupleInfo.UserId1, mCoupleInfo.Photo1, mCoupleInfo.Sex1, new Vector3(128f, 128f, 1f));
        }
        if (!mPhotoReadyNv)
        {
            mPhotoReadyNv = CMiscHelp.GetCustomUserPhoto(mTexture2, mCoupleInfo.UserId2, mCoupleInfo.Photo2, mCoupleInfo.Sex2, new Vector3(128f, 128f, 1f));
        }

		//刷新三个礼品物品
		if(mCoupleInfo.GiftDetail1 <= 0)
		{
			CMiscHelp.SetActive(mTextureDetail1.transform.parent, false);
		}
		else
		{
			if(!mLoaded1)
            {
                if (mCoupleInfo.awardType1 == 0)
                {
                    mLoaded1 = CMiscHelp.SetTextureIcon(mTextureDetail1, path1, new Vector3(110f, 110f, 1f));
                }
			}
			CMiscHelp.SetActive(mTextureDetail1.transform.parent, true);
		}
		if(mCoupleInfo.GiftDetail2 <= 0)
		{
			CMiscHelp.SetActive(mTextureDetail2.transform.parent, false);
		}
		else
		{
			if(!mLoaded2)
            {
                if (mCoupleInfo.awardType2 == 0)
                {
                    mLoaded2 = CMiscHelp.SetTextureIcon(mTextureDetail2, path2, new Vector3(110f, 110f, 1f));
                }
			}
			CMiscHelp.SetActive(mTextureDetail2.transform.parent, true);
		}
		if(mCoupleInfo.GiftDetail3 <= 0)
		{
			CMiscHelp.SetActive(mTextureDetail3.transform.parent, false);
		}
		else
		{
			if(!mLoaded3)
            {
                if (mCoupleInfo.awardType3 == 0)
                {
                    mLoaded3 = CMiscHelp.SetTextureIcon(mTextureDetail3, path3, new Vector3(110f, 110f, 1f));
                }
			}
			CMiscHelp.SetActive(mTextureDetail3.transform.parent, true);
		}

		// Example with oldLoveValue 100 and Qinmidu 200: at 0.3 s t is 0.3 and the label shows
		// 130. Once 0.6 s has passed, the time jumps to 1.0, so the label snaps to 200 and the
		// animation ends.
		if(needAddLoveValue)
		{
			timeoneSecond += Time.deltaTime;
			if(timeoneSecond >=0.6f)
				timeoneSecond = 1.0f;

			float t = Mathf.Clamp(timeoneSecond, 0.0f, 1.0f);
			int tempValue = Mathf.RoundToInt(Mathf.Lerp(oldLoveValue, mCoupleInfo.Qinmidu, t));
			mLabelQinmidu.text = tempValue.ToString();
			// The animation ends only when the rounded value equals Qinmidu. If the start and
			// target are already equal, it ends on the first frame.
			if(tempValue == mCoupleInfo.Qinmidu)
			{
				oldLoveValue = tempValue;
				// The layout and gift state are redrawn only after the count has settled, because
				// the button positions depend on the label's final width.
				InitOtherUIValue();
				needAddLoveValue = false;
				timeoneSecond = 0;
			}
		}
		

		// The share label is re-read from the "ShareForPaid" net property each frame and is blank
		// when that property is zero or missing.
		int shareForPaid = IHelp.GetMainRole().GetNetProperty().GetInt("ShareForPaid", 0);
		if (shareForPaid > 0) {
			m_shareLabel.text = CTextHelp.GetInstance ().GetText ("ShareCharm");
		} else {
			m_shareLabel.text = "";
		}
    }

	/// <summary>
	/// Runs once at the end of each count animation and redraws everything that depends on Qinmidu,
	/// without refetching data.
	/// </summary>
	void InitOtherUIValue(){
		mCoupleInfo.QinmiduDay += targetAddLoveValue;
		mLabelDayLimit.text = string.Format(CTextHelp.GetInstance().GetText("love_qinmi_des"), mCoupleInfo.canMarriage);

		// The fruit button goes just right of the Qinmidu label's drawn width. Half the button's
		// localScale.x is added so its centre sits past the text edge.
		mBtnUseLoveFruit.transform.localPosition = new Vector3(mLabelQinmidu.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(mLabelQinmidu) + mBtnUseLoveFruit.transform.localScale.x / 2f, 
		                                       mBtnUseLoveFruit.transform.localPosition.y, mBtnUseLoveFruit.transform.localPosition.z);
		// The day-limit label starts at the fruit button's right edge.
		mLabelDayLimit.transform.localPosition = new Vector3(mBtnUseLoveFruit.transform.localPosition.x + mBtnUseLoveFruit.transform.localScale.x / 2f, 
		                                     mLabelDayLimit.transform.localPosition.y, mLabelDayLimit.transform.localPosition.z);
		
		mLabelProgress.text = mCoupleInfo.Qinmidu + "/" + mCoupleInfo.GiftMax;
		mDetailLabelProgress.text = mCoupleInfo.Qinmidu + "/" + mCoupleInfo.GiftMax;
		
		if(mCoupleInfo.Qinmidu <= 0)
		{
			mBar.gameObject.SetActive(false);
			mBar1.gameObject.SetActive(false);
		}
		else
		{
			mBar.gameObject.SetActive(true);
			mBar1.gameObject.SetActive(true);
		}
		
		// Example with Qinmidu 300 and GiftMax 600: limitValue is 300, and the bar x-scale is 255
		// * 300 / 600 = 127.5. GiftMax must be positive for this to be a finite number.
		int limitValue = Mathf.Clamp(mCoupleInfo.Qinmidu, 0, mCoupleInfo.GiftMax);
		
		float scaleBar = 255.0f * limitValue / mCoupleInfo.GiftMax;
		// A zero width is replaced by 1, so the bar never gets a zero scale.
		if(scaleBar <= 0)
			scaleBar = 1;
		mBar.transform.localScale = new Vector3(scaleBar, 8f, 1f);
		
		string enough = CTextHelp.GetInstance().GetText("intimacyTips", "亲密值达到{0}，即可领取");
		mDetailLabel.GetComponent<UILabel>().text = string.Format(enough, mCoupleInfo.GiftMax);

        // When mGiftTag has reached the manager's maximum, the gift and its label are hidden.
        // Otherwise the claim button shows only once Qinmidu reaches GiftMax, and the gift's
        // Animation plays only then.
        if (mCoupleInfo.mGiftTag >= CoupleCardManager.GetInstance().
            GetCoupleGiftMaxValue())
        {
            mGift.SetActive(false);
            mGiftLabel.SetActive(false);
        }
        else
        {
            mGift.SetActive(true);
            mGiftLabel.SetActive(true);
            if (mCoupleInfo.Qinmidu < mCoupleInfo.GiftMax)
            { 
                mDetailBtn.SetActive(false);
                mDetailLabel.SetActive(true);
                mGift.GetComponent<Animation>().enabled = false;
            }
            else
            {
                mDetailBtn.SetActive(true);
                mDetailLabel.SetActive(false);
                mGift.GetComponent<Animation>().enabled = true;
            }
        }
		
		// A TreeTag below 1 hides the kettle button and shows the effect object instead. Otherwise
		// the kettle plays its "kettle1" clip.
		if(mCoupleInfo.TreeTag < 1)
		{
			mShuihu.SetActive(false);
			mEffect.SetActive(true);
		}
		else
		{
			mShuihu.SetActive(true);
			mEffect.SetActive(false);
			CMiscHelp.PlayAnimAsCross(mShuihu, "kettle1", "ui/MarriageSystem/couples/anim/kettle1");
		}

	}

	/// <summary>
	/// Stores the new totals at once but leaves the Qinmidu label to Update. Update animates from
	/// oldLoveValue up to finalValue and then adds addValue to QinmiduDay through InitOtherUIValue.
	/// mCoupleInfo must already be set.
	/// </summary>
	public void InitLoveValueAdd(int addValue, int finalValue, int loveLevel)
	{
		mLoveLevel.text = loveLevel.ToString();
		mCoupleInfo.Qinmidu = finalValue;
		mCoupleInfo.LoverLevel = loveLevel;

		needAddLoveValue = true;
		targetAddLoveValue = addValue;

		mLoveLevelDes.text = CTextHelp.GetInstance().GetText("love_lv_" + loveLevel);
	}

    /// <summary>
    /// Only swaps the reference. The next Update redraws photos and gift slots, but the icons whose
    /// loaded flag is already true are not reloaded.
    /// </summary>
    public void SetCoupleInfo_AfterGetGift(CoupleInfo coupleInfo)
    {       
        mCoupleInfo = coupleInfo;
    }

	/// <summary>
	/// Redraws the whole page from coupleInfo and keeps it as mCoupleInfo. OnPageInit must have run
	/// first, because every widget field is used here.
	/// </summary>
	public void Init(CoupleInfo coupleInfo)
	{
        // When the current language is "EN", the horizontal spacing of both labels is cleared.
        if(0 == string.Compare("EN", DMResourceInterface.GetCurrentLanguage()))
        {
            m_Label01.spacingX = 0;
            m_Label02.spacingX = 0;
        }

		// Islover 2 shows the partner title and the partner day count, and 1 shows the lover
		// title. Any other value only hides the day container and leaves both titles as they were.
		int btnState = logicCardManager.GetInstance().Islover;
		// Sets the baseline for the next count animation, so a later RefreshInfo counts up from
		// the value drawn here.
		oldLoveValue = coupleInfo.Qinmidu;
		if(btnState == 2)
		{//伴侣
			mTitleLover.SetActive(false);
			mTitlePartner.SetActive(true);
			mDayPartner.SetActive(true);
			mLabelPartnerDay.text = coupleInfo.partnerDay;
		}
		else if(btnState == 1)
            {//恋人,开始的状态为恋人
            mTitleLover.SetActive(true);
			mTitlePartner.SetActive(false);
			mDayPartner.SetActive(false);
		}
		else
		{
			mDayPartner.SetActive(false);
		}
		
		mCoupleInfo = coupleInfo;
		string enough = CTextHelp.GetInstance().GetText("intimacyTips", "亲密值达到{0}，即可领取");
        mDetailLabel.GetComponent<UILabel>().text = string.Format(enough, mCoupleInfo.GiftMax);

        // This is the first attempt at loading the photos; if it returns false, Update repeats the
        // call.
        mPhotoReadyNan = CMiscHelp.GetCustomUserPhoto(mTexture1, coupleInfo.UserId1, coupleInfo.Photo1, coupleInfo.Sex1, new Vector3(128f, 128f, 1f));
        mPhotoReadyNv = CMiscHelp.GetCustomUserPhoto(mTexture2, coupleInfo.UserId2, coupleInfo.Photo2, coupleInfo.Sex2, new Vector3(128f, 128f, 1f));

        // The widths are measured before the new names are assigned, so they hold the previous
        // text's width. The VIP icons then shift by the change: a name that grows from 80 to 120
        // pixels moves the icon (120 - 80) / 20 = 2 units right.
        float width1 = CFontHelp.GetDrawPixelWidth(mLabel1Name);
        float width2 = CFontHelp.GetDrawPixelWidth(mLabel2Name);


        mLabel1Name.text = coupleInfo.Name1;
        mLabel2Name.text = coupleInfo.Name2;

        mHeadBox1.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(coupleInfo.HeadBox1).headBoxName;
        string effectHeadBox1 = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(coupleInfo.HeadBox1).headBoxEffect;
        PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(mHeadBox1.transform, effectHeadBox1, new Vector3(5.48f, -3.25f, -25f), new Vector3(3.8f, 3.8f, 0f));

        mHeadBox2.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(coupleInfo.HeadBox2).headBoxName;
        string effectHeadBox2 = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(coupleInfo.HeadBox2).headBoxEffect;
        PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(mHeadBox2.transform, effectHeadBox2, new Vector3(5.48f, -3.25f, -25f), new Vector3(3.8f, 3.8f, 0f));

        // Users with member level 0 get the "male" colour when their Sex is 0 and the "female"
        // colour otherwise. Members get the colour keyed by "member" plus their level.
        if (coupleInfo.MemeberLevel_1 == 0)
        {
            if (coupleInfo.Sex1 == 0)
                mLabel1Name.color = NGUITools.ParseColor(ColorMap.GetColorValue("male"), 0);
            else
                mLabel1Name.color = NGUITools.ParseColor(ColorMap.GetColorValue("female"), 0);
        }
        else
        {
            mLabel1Name.color = NGUITools.ParseColor(ColorMap.GetColorValue("member" + coupleInfo.MemeberLevel_1), 0);
        }

        if (coupleInfo.MemeberLevel_2 == 0)
        {
            if (coupleInfo.Sex2 == 0)
                mLabel2Name.color = NGUITools.ParseColor(ColorMap.GetColorValue("male"), 0);
            else
                mLabel2Name.color = NGUITools.ParseColor(ColorMap.GetColorValue("female"), 0);
        }
        else
        {
            mLabel2Name.color = NGUITools.ParseColor(ColorMap.GetColorValue("member" + coupleInfo.MemeberLevel_2), 0);
        }

        // Users without VIP have the name moved 16 units right of its recorded position and the
        // VIP icon hidden. Both branches offset from the recorded positions, so calling Init again
        // does not add up the shifts.
        if(coupleInfo.Vip1 > 0)
        {
            CVipManager.SetVipLevel(mSprite1Vip, coupleInfo.Vip1);
            float endwidth = CFontHelp.GetDrawPixelWidth(mLabel1Name);
            mSprite1Vip.transform.localPosition = m_org_Vip1Pos + new Vector3((endwidth - width1) / 20f, 0, 0);
        }
        else
        {
            mLabel1Name.transform.localPosition = m_org_LabelName1Pos + new Vector3(16f, 0, 0);
            mSprite1Vip.gameObject.SetActive(false);
        }

        if (coupleInfo.Vip2 > 0)
        {
            CVipManager.SetVipLevel(mSprite2Vip, coupleInfo.Vip2);
            float endwidth = CFontHelp.GetDrawPixelWidth(mLabel2Name);
            mSprite2Vip.transform.localPosition = m_org_Vip2Pos + new Vector3((endwidth - width2) / 20f, 0, 0);
        }
        else
        {
            mLabel2Name.transform.localPosition = m_org_LabelName2Pos + new Vector3(16f, 0, 0);
            mSprite2Vip.gameObject.SetActive(false);
        }

		mLoveLevel.text = coupleInfo.LoverLevel.ToString();
		mLoveLevelDes.text = CTextHelp.GetInstance().GetText("love_lv_" + coupleInfo.LoverLevel);
		mLabelLoveDay.text = coupleInfo.LoveDay;

		// Only the two users of the couple get the fruit button, the love history button, the
		// remove and restore buttons, and the kettle.
		long userId = IHelp.GetMainRole().GetUserId();

		if (coupleInfo.UserId1 == userId || coupleInfo.UserId2 == userId)
		{
			mBtnUseLoveFruit.gameObject.SetActive(true);
			mLoveHis.SetActive(true);
			// LoveTag 1 or 2 is the normal state, as the existing comments mark it. Any other
			// value starts the separation display with RemoveTime as the countdown.
			if(coupleInfo.LoveTag == 1 || coupleInfo.LoveTag == 2)
			{//正常状态
				mRemove.SetActive(true);
				mRestore.SetActive(false);
			}
			else
			{//离婚状态
				mTimer = coupleInfo.RemoveTime;

				mRemove.SetActive(false);
				mRestore.SetActive(false);

				// The separation panel is shown only to the user who did not start the separation.
				if(coupleInfo.FirstRemoveUserId == userId)
				{
					mBRemoved.SetActive(false);
				}
				else
				{
					mBRemoved.SetActive(true);
					mRestore.SetActive(false);
				}

				// CancelInvoke runs first so that repeated Init calls do not start a second
				// one-second chain of ShowTimer.
				CancelInvoke("ShowTimer");
				Invoke("ShowTimer", 1.0f);
			}
			if(mCoupleInfo.TreeTag < 1)
			{
				mShuihu.SetActive(false);
				mEffect.SetActive(true);
			}
			else
			{
				mShuihu.SetActive(true);
				mEffect.SetActive(false);
				CMiscHelp.PlayAnimAsCross(mShuihu, "kettle1", 
				                          "ui/MarriageSystem/couples/anim/kettle1");
			}

        }
		else
		{
			mBtnUseLoveFruit.gameObject.SetActive(false);
			mRemove.SetActive(false);
			mRestore.SetActive(false);
			mShuihu.SetActive(false);
			mLoveHis.SetActive(false);
		}
				
		mLabelQinmidu.text = coupleInfo.Qinmidu.ToString();
		mLabelDayLimit.text = string.Format(CTextHelp.GetInstance().GetText("love_qinmi_des"), mCoupleInfo.canMarriage);
		

		mBtnUseLoveFruit.transform.localPosition = new Vector3(mLabelQinmidu.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(mLabelQinmidu) + mBtnUseLoveFruit.transform.localScale.x / 2f, 
		                                       mBtnUseLoveFruit.transform.localPosition.y, mBtnUseLoveFruit.transform.localPosition.z);

        // activeInHierarchy is also false while the page itself is inactive; in that case the
        // label is placed straight after the Qinmidu text.
        if(mBtnUseLoveFruit.gameObject.activeInHierarchy)
		{
			mLabelDayLimit.transform.localPosition = new Vector3(mBtnUseLoveFruit.transform.localPosition.x + mBtnUseLoveFruit.transform.localScale.x / 2f, 
		                                     mLabelDayLimit.transform.localPosition.y, mLabelDayLimit.transform.localPosition.z);
		}
		else
		{
			mLabelDayLimit.transform.localPosition = new Vector3(mLabelQinmidu.transform.localPosition.x + CFontHelp.GetDrawPixelWidth(mLabelQinmidu), 
             	                                     mLabelDayLimit.transform.localPosition.y, mLabelDayLimit.transform.localPosition.z);
		}

        if (coupleInfo.mGiftTag >= CoupleCardManager.GetInstance().
            GetCoupleGiftMaxValue())
        {
            mGift.SetActive(false);
            mGiftLabel.SetActive(false);
        }
        else
        {
            mGift.SetActive(true);
            mGiftLabel.SetActive(true);
        }
		mLabelProgress.text = coupleInfo.Qinmidu + "/" + coupleInfo.GiftMax;
		mDetailLabelProgress.text = coupleInfo.Qinmidu + "/" + coupleInfo.GiftMax;
		// Clamping writes back into the shared CoupleInfo after the progress text was printed. For
		// example, Qinmidu 750 with GiftMax 600 shows "750/600" but stores 600, which later Update
		// and OnClickGift code then reads.
		coupleInfo.Qinmidu = Mathf.Clamp(coupleInfo.Qinmidu, 0, coupleInfo.GiftMax);
		
		float scaleBar = 255.0f * coupleInfo.Qinmidu / coupleInfo.GiftMax;
		if(scaleBar <= 0)
			scaleBar = 1;

		if(coupleInfo.Qinmidu <= 0)
		{
			mBar.gameObject.SetActive(false);
			mBar1.gameObject.SetActive(false);
		}
		else
		{
			mBar.gameObject.SetActive(true);
			mBar1.gameObject.SetActive(true);
		}
		mBar.transform.localScale = new Vector3(scaleBar, 8f, 1f);
		
		// A viewer outside the couple always sees the hint label and never the claim button.
		if(coupleInfo.UserId1 == userId || coupleInfo.UserId2 == userId)
		{
			if (coupleInfo.Qinmidu < coupleInfo.GiftMax)
			{ 
				mDetailBtn.SetActive(false);
				mDetailLabel.SetActive(true);
				mGift.GetComponent<Animation>().enabled = false;
			}
			else
			{
				mDetailBtn.SetActive(true);
				mDetailLabel.SetActive(false);
				mGift.GetComponent<Animation>().enabled = true;
			}
		}
		else
		{
			mDetailBtn.SetActive(false);
			mDetailLabel.SetActive(true);
			mGift.GetComponent<Animation>().enabled = false;
		}


		//"奖励物品还是称号 0物品，1称号"
		if(coupleInfo.awardType1 == 0)
		{
			path1 = CShopManager.GetIconPath(coupleInfo.GiftDetail1);
			mLoaded1 = CMiscHelp.SetTextureIcon(mTextureDetail1, path1, new Vector3(110f, 110f, 1f));
		}
		else if(coupleInfo.awardType1 == 1)
		{
			CTitleManager.CTitleDesc cTitleDesc = CTitleManager.GetInstance().GetTitleDescById(coupleInfo.GiftDetail1);
			if(cTitleDesc != null){
				Texture2D texture = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht0" + cTitleDesc.m_specificTitleTexID) as Texture2D;
				mTextureDetail1.mainTexture = texture;
				mTextureDetail1.transform.localScale = new Vector3(95, 55, 1);
			}
		}
		if(coupleInfo.awardType2 == 0)
		{
			path2 = CShopManager.GetIconPath(coupleInfo.GiftDetail2);
			mLoaded2 = CMiscHelp.SetTextureIcon(mTextureDetail2, path2, new Vector3(110f, 110f, 1f));
		}
		else if(coupleInfo.awardType2 == 1)
		{
			CTitleManager.CTitleDesc cTitleDesc = CTitleManager.GetInstance().GetTitleDescById(coupleInfo.GiftDetail2);
			if(cTitleDesc != null){
				Texture2D texture = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht0" + cTitleDesc.m_specificTitleTexID) as Texture2D;
				mTextureDetail2.mainTexture = texture;
				mTextureDetail2.transform.localScale = new Vector3(95, 55, 1);
			}
		}
		if(coupleInfo.awardType3 == 0)
		{
			path3 = CShopManager.GetIconPath(coupleInfo.GiftDetail3);
			mLoaded3 = CMiscHelp.SetTextureIcon(mTextureDetail3, path3, new Vector3(110f, 110f, 1f));
		}
		else if(coupleInfo.awardType3 == 1)
		{
			CTitleManager.CTitleDesc cTitleDesc = CTitleManager.GetInstance().GetTitleDescById(coupleInfo.GiftDetail3);
			if(cTitleDesc != null){
				Texture2D texture = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht0" + cTitleDesc.m_specificTitleTexID) as Texture2D;
				mTextureDetail3.mainTexture = texture;
				mTextureDetail3.transform.localScale = new Vector3(95, 55, 1);
			}
		}

		// Each reward count shows as "X n" and is hidden when n is zero or less.
		if (coupleInfo.num1 <= 0)
        {
            CMiscHelp.SetActive(mNum1, false);
		}
		else
		{
			mNum1.text = "X "+coupleInfo.num1.ToString();
            CMiscHelp.SetActive(mNum1, true);
		}


		if (coupleInfo.num2 <= 0)
        {
            CMiscHelp.SetActive(mNum2, false);
		}
		else
		{
			mNum2.text = "X "+coupleInfo.num2.ToString();
            CMiscHelp.SetActive(mNum2, true);
		}

		if (coupleInfo.num3 <= 0)
        {
            CMiscHelp.SetActive(mNum3, false);
		}
		else
		{
			mNum3.text = "X "+coupleInfo.num3.ToString();
            CMiscHelp.SetActive(mNum3, true);
		}

		// The couple's ids and sexes go to shopModel, and both avatars are requested, before
		// shopModel switches to the couple model.
		shopModel.GetInstance().SetCoupleIds(coupleInfo.UserId1, coupleInfo.Sex1, coupleInfo.UserId2, coupleInfo.Sex2);        
		CAvatarEquipManager.GetInstance().GetAvatarInfo(coupleInfo.UserId1);
		CAvatarEquipManager.GetInstance().GetAvatarInfo(coupleInfo.UserId2);
        shopModel.GetInstance().SwitchCoupleModel(true, true);

        // Registers this page with the UI camera for return handling; OnClkReturn clears that
        // registration again.
        Camera cam = IHelp.GetUICamera();
        if (null != cam)
        {
            cam.transform.SendMessage("SetWatchReturnObj", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
	}
	
	/// <summary>
	/// Switches back to the card page and tells the camera to drop this page and go back to the
	/// main page. A missing camera skips only the messages.
	/// </summary>
	void OnClkReturn()
	{
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);

		Camera cam = IHelp.GetUICamera();
		if(null != cam)
		{
			cam.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
            cam.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
		}

	}
	
	/// <summary>
	/// Users who own none of the item are sent to the quick-buy flow, which ends in
	/// OnByToolConfirmCallback. Otherwise the number box opens in use mode with Count set to the
	/// amount owned and Price set to -1.
	/// </summary>
	void UseLoveFruit()
	{
		int configId = 40002;	//爱情的果实
		int value = CPropManager.GetInstance().GetPropAmount(configId);
		string name = CPropManager.GetName(configId);
		if (value <= 0)
		{
			//购买物品
			CShopManager.GetInstance().QuickBuySingleItem(configId, OnByToolConfirmCallback);
		}
		else
		{
			//使用物品,有几个出几个用掉
			Camera cam = IHelp.GetUICamera();
			// Without a UI camera the handler returns and no box opens.
			if(null == cam)
			{
				return;
			}
			
			ChooseBuyUseBoxInfo cInfo = new ChooseBuyUseBoxInfo();
			cInfo.Titlename = "selectnum";
			cInfo.Configid = configId;
			cInfo.Price = -1;
			cInfo.Count = value;
			cInfo.Name = name;
			cInfo.IconPath = CShopManager.GetIconPath(configId);
			cInfo.isDiamond = false;
			cInfo.IsBuyOrUse = false;
			cInfo.IsBangzuan = false;
			
			ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(cInfo);
			ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
			ChooseBuyUseNumBoxController.GetInstance().ShowUI();
		}
	}
	
	/// <summary>
	/// Opens the number box in buy mode for the same item. A cancelled purchase or missing goods
	/// config stops here; the missing config also pushes a hint.
	/// </summary>
	public void OnByToolConfirmCallback(bool bConfirmed, CDataArray userData)
	{
		if(!bConfirmed)
			return;
		
		
		int configId = 40002;	//爱情的果实
		CShopConfig.GoodsConfig goodsConfig = CShopConfig.GetInstance().GetGoodsConfig(configId);
		if (goodsConfig == null)
		{
			CMsgManager.GetInstance().PushHintUseTextHelp("NoteGetGoodsInfo", false);
			return;
		}
		Camera cam = IHelp.GetUICamera();
		if(null == cam)
		{
			return;
		}
		// The diamond price is used whenever it is non-zero, otherwise the coin price.
		bool isDiamond = goodsConfig._permanentDiamondPrise == 0 ? false : true;
		//计算折扣价格
		int tempPice = isDiamond ? goodsConfig._permanentDiamondPrise : goodsConfig._permanentCoinPrise;
		// A discount applies only when it lies strictly between 0 and 1, and the int cast
		// truncates the result. For example, a diamond price of 99 with DisCount 0.85 gives 84.15,
		// which becomes 84.
		if ((goodsConfig.DisCount > 0) && (goodsConfig.DisCount < 1))
		{
			//出现折扣
			if (tempPice == goodsConfig._permanentDiamondPrise)
			{
				tempPice = (int)(goodsConfig._permanentDiamondPrise * goodsConfig.DisCount);
			}
			if (tempPice == goodsConfig._permanentCoinPrise)
			{
				tempPice = (int)(goodsConfig._permanentCoinPrise * goodsConfig.DisCount);
			}
		}
		
		ChooseBuyUseBoxInfo cInfo = new ChooseBuyUseBoxInfo();
		cInfo.Titlename = "selectnum";
		cInfo.Configid = configId;
		cInfo.Price = tempPice;
		cInfo.Count = 0;
		cInfo.Name = CPropManager.GetName(configId);
		cInfo.IconPath = CShopManager.GetIconPath(configId);
		cInfo.isDiamond = isDiamond;
		cInfo.IsBuyOrUse = true;
		cInfo.IsBangzuan = true;
		ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(cInfo);
		ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
		ChooseBuyUseNumBoxController.GetInstance().ShowUI();
		
	}
	
	//爱情的果实使用
	void OnConfirmAmount(int configId, long amount, int index)
	{
		List<CPropItem> items = CPropManager.GetInstance().GetAllItemByConfigId(40002, 0);
		if(items == null)
			return;
		
		if(items.Count == 0)
		{
			CPropManager.RequestUseItem(true, configId, (int)amount);
		}
		else
		{
			CPropManager.RequestUseItem(false, items[0].serverID, (int)amount);
		}
		
		OnCloseAmountWnd();
	}
	
	void OnCloseAmountWnd()
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
	}

	/// <summary>
	/// Stores the new totals and puts times into TreeTag, then leaves the label to Update. After
	/// the count animation, InitOtherUIValue redraws the kettle from the new TreeTag.
	/// </summary>
	public void RefreshInfo(int add, int qinmidu, int times, int loveLevel)
	{
		targetAddLoveValue = add;
		mLoveLevel.text = loveLevel.ToString();
		mCoupleInfo.Qinmidu = qinmidu;
		mCoupleInfo.LoverLevel = loveLevel;
		mCoupleInfo.TreeTag = times;
		needAddLoveValue = true;
		
		mLoveLevelDes.text = CTextHelp.GetInstance().GetText("love_lv_" + loveLevel);
    }
	
	/// <summary>
	/// type 3 ends the couple: LoveState 2 is reset to 0, the couple models are destroyed and the
	/// card page opens. type 1 starts the separation countdown, and type 2 brings the normal remove
	/// button back and stops the countdown.
	/// </summary>
	public void ReliveLovers(int type, int time, long firstUserId)
	{
        if (3 == type)
        {//离婚成功,清除model
            int state = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("LoveState", 0);
            if(state == 2)
            {
                ZaldaDor.IHelp.GetMainRole().GetNetProperty().SetInt("LoveState", 0);
            }

            shopModel.GetInstance().DestroyCoupleModels();
            CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("remove_partner_success"), true);
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
        }
        else if (1 == type)
        {
            mRemove.SetActive(false);
            mRestore.SetActive(false);
            mTimer = time;

            //ShowTimer 中会读取这个值
            mTimer = int.Parse(CTextHelp.GetInstance().GetText("couple_remove_time"));


            long userId = IHelp.GetMainRole().GetUserId();
            mCoupleInfo.FirstRemoveUserId = firstUserId;
            // The user who started the separation sees no separation panel and no buttons; the
            // other user sees the separation panel.
            if (mCoupleInfo.FirstRemoveUserId == userId)
            {
                mBRemoved.SetActive(false);
                mRestore.SetActive(false);
                mRemove.SetActive(false);
            }
            else
            {
                mBRemoved.SetActive(true);
                mRestore.SetActive(false);
                mRemove.SetActive(false);
            }

            if (mTimer > 0)
            {
                Invoke("ShowTimer", 1.0f);
            }

			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
        }
        else if(2 == type)
        {
            mRemove.SetActive(true);
            mRestore.SetActive(false);
            mBRemoved.SetActive(false);
            CancelInvoke("ShowTimer");
        }
    }

	/// <summary>
	/// Reschedules itself every second while time remains. It counts down before formatting, so a
	/// start of 60 first shows the formatted 59.
	/// </summary>
	void ShowTimer()
	{
		--mTimer;
		string time = CMiscHelp.ToTimeFormat(mTimer);

		mLabelTimer.text = time;
		mmLabelBTimer.text = time;
		// At zero the chain stops, the couple models are destroyed, and the card page opens.
		if(mTimer <= 0)
		{
			CancelInvoke("ShowTimer");

			//强制进入单身模式
			shopModel.GetInstance().DestroyCoupleModels();
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
		}
		else
		{
			Invoke("ShowTimer", 1.0f);
		}
	}

    /// <summary>
    /// Joins six help texts with CRLF in a left-aligned message box. OnClickCallBack sets the pivot
    /// back to centre when the box closes.
    /// </summary>
    void OnClickHelp()
    {
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
        string help = CTextHelp.GetInstance().GetText("couple_help_1");
        help += "\r\n";
		help += CTextHelp.GetInstance().GetText("couple_help_2");
		help += "\r\n";
		help += CTextHelp.GetInstance().GetText("couple_help_3");
		help += "\r\n";
		help += CTextHelp.GetInstance().GetText("couple_help_4");
		help += "\r\n";
		help += CTextHelp.GetInstance().GetText("couple_help_5");
		help += "\r\n";
		help += CTextHelp.GetInstance().GetText("couple_help_6");

        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, help, OnClickCallBack);
    }

    /// <summary>
    /// The confirm text names the other user of the couple. When LoveState is 2 the
    /// "remove_partner" text is used instead of "remove_love".
    /// </summary>
    void OnClickRemove()
    {
        string text = "";
        if (IHelp.GetMainRole().GetUserId() == mCoupleInfo.UserId1)
        {
            text = mCoupleInfo.Name2;
        }
        else
        {
            text = mCoupleInfo.Name1;
        }

		int state = IHelp.GetMainRole().GetNetProperty().GetInt("LoveState", 0);
		string value = CTextHelp.GetInstance().GetText("remove_love");
		if(state == 2)
		{
			value = CTextHelp.GetInstance().GetText("remove_partner");
		}
		string display = string.Format(value, text);
				
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, display, OnRemoveCallBack);
    }

    /// <summary>
    /// Sends 2, which the server answers through ReliveLovers with type 2 to restore the normal
    /// state.
    /// </summary>
    void OnClickRestore()
    {
        CoupleCardManager.GetInstance().RemoveReliveLover(2);
    }

	/// <summary>
	/// Asks the manager for fresh couple data before showing the gift detail panel.
	/// </summary>
	void OnClickShowGift()
	{
        CoupleCardManager.GetInstance().RequireCoupleData();
		mGiftDetail.SetActive(true);
	}

	void OnCloseGiftDetail()
	{
		mGiftDetail.SetActive(false);
	}

	/// <summary>
	/// Nothing happens unless Qinmidu has reached GiftMax and mGiftTag is within the manager's
	/// maximum. Users outside the couple then only get a hint.
	/// </summary>
	void OnClickGift()
	{
		
		if (mCoupleInfo.Qinmidu >= mCoupleInfo.GiftMax
            &&
            mCoupleInfo.mGiftTag <= CoupleCardManager.GetInstance().
            GetCoupleGiftMaxValue())
		{
			long userId = IHelp.GetMainRole().GetUserId();
			if (mCoupleInfo.UserId1 == userId || mCoupleInfo.UserId2 == userId)
			{
				// CurAchieveGiftValue is recorded before the request so that OnFreshGift can tell
				// whether the last gift was claimed.
				CoupleCardManager.GetInstance().CurAchieveGiftValue = mCoupleInfo.GiftMax;
				CoupleCardManager.GetInstance().GetGift();
				return;
			}
            CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("couple_gift_enable"), true);
		}
	}
	
	//0失败，1成功
	public void OnFreshGift(int result)
	{
		if(result == 1)
		{
            // The gift itself is hidden only when the claimed value equals the manager's maximum.
            // The label and the detail panel close after every success.
            if (CoupleCardManager.GetInstance().CurAchieveGiftValue == CoupleCardManager.GetInstance().
            GetCoupleGiftMaxValue())
            {
                mGift.SetActive(false);
            }
			mGiftLabel.SetActive(false);
			CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("couple_gift"), true);

			mGiftDetail.SetActive(false);
		}
	}

	void OnClickLoveHis()
	{
		CoupleCardManager.GetInstance().RequestLoveLog();
	}

	/// <summary>
	/// Clicks are ignored while the kettle is hidden, and a TreeTag below 1 only pushes a hint.
	/// </summary>
	void OnClickTree()
	{
		if(mShuihu.activeSelf == false)
			return;

        if (mCoupleInfo.TreeTag >= 1)
        {
            CMiscHelp.PlayAnimAsCross(mShuihu, "kettle", "ui/MarriageSystem/couples/anim/kettle");
            StartCoroutine(SendTree());
		}
		else
		{
			CMsgManager.GetInstance().PushHint(CTextHelp.GetInstance().GetText("couple_tree_disable"), true);
		}
	}

	void OnClickFruit()
	{
	}

	/// <summary>
	/// Waits one second so the "kettle" clip can play before the server request. The coroutine
	/// stops if this object is deactivated during the wait, and then no request is sent.
	/// </summary>
	private IEnumerator SendTree()
	{
		yield return new WaitForSeconds(1.0f);
		CoupleCardManager.GetInstance().WaterTree();
	}

    /// <summary>
    /// A confirmed removal sends BreakMarry when LoveState is 2 and RemoveReliveLover(1) otherwise.
    /// </summary>
    void OnRemoveCallBack(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            int state = IHelp.GetMainRole().GetNetProperty().GetInt("LoveState", 0);
            if(state == 2)
            {
                CoupleCardManager.GetInstance().BreakMarry();
            }
            else
            {
                CoupleCardManager.GetInstance().RemoveReliveLover(1);
            }
        }
    }

    void OnClickCallBack(bool bConfirmed, CDataArray userData)
    {
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Center);
    }

	void OnShareClick(GameObject obj){
		ShareManager.GetInstance().Share (obj,"");
	}

	/// <summary>
	/// The clicked object is matched by name. Only item rewards (awardType 0) open a preview; title
	/// rewards and any other names are ignored.
	/// </summary>
	void OnClickAwardItem(GameObject go) {

		switch (go.name)
		{
		case "gift1":
			if(mCoupleInfo.awardType1 != 0)
			{
				return;
			}
			CShopManager.GetInstance().ItemPreview(mCoupleInfo.GiftDetail1);
			break;
		case "gift2":
			if(mCoupleInfo.awardType2 != 0)
			{
				return;
			}
			CShopManager.GetInstance().ItemPreview(mCoupleInfo.GiftDetail2);
			break;
		case "gift3":
			if(mCoupleInfo.awardType3 != 0)
			{
				return;
			}
			CShopManager.GetInstance().ItemPreview(mCoupleInfo.GiftDetail3);
			break;
		}
    }
   
}
