/*
 * Panel for sending one of two bless items to a room. Start binds the widgets through OnPageInit,
 * Init stores the room id and loads both icons, and a click on either box picks the item and reads
 * how many are owned. With none owned, the shop's quick-buy dialog opens first and, once
 * confirmed, the count window opens in buy mode at the shop price; otherwise the count window
 * opens in use mode, capped at the owned amount. Confirming a count sends a bless request for the
 * room and closes that window, while Update keeps the owned counts and icons current.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;

public class uiMarryBless : MonoBehaviour 
{	
	private UILabel mLabelName1;
	private UILabel mLabelNum1;
	private UILabel mLabelBless1;
	private UITexture mTexture1;
	/// <summary>
	/// The icon path is kept so that Update can retry loading while mLoaded1 is false.
	/// </summary>
	private string path1 = "";
	private bool mLoaded1 = false;
	/// <summary>
	/// Last count written to mLabelNum1; since it starts at 0, the label is only rewritten once the
	/// owned count differs from 0.
	/// </summary>
	private int mOldNum1 = 0;
	
	private UILabel mLabelName2;
	private UILabel mLabelNum2;
	private UILabel mLabelBless2;
	private UITexture mTexture2;
	private string path2 = "";
	private bool mLoaded2 = false;
	private int mOldNum2 = 0;
	
	private int mCurrentBlessId = 0;
	private int mCurrentMaxNum = 0;
	private int mCurrentNum = 1;
	
	private int mCurrentBless = 0;
	
	/// <summary>
	/// Room id set by Init and passed with every bless request.
	/// </summary>
	private int mRoomId = 0;
	
	private GameObject mSmallBG;
	private GameObject mBigBG;
	private int m_price;
	//! 初始化函数
	public void OnPageInit()
	{
		mLabelName1 = transform.Find("Pannel/root/gift1/NR").GetComponent<UILabel>();
		mLabelNum1 = transform.Find("Pannel/root/gift1/num").GetComponent<UILabel>();
		mLabelBless1 = transform.Find("Pannel/root/gift1/NR1").GetComponent<UILabel>();
		mTexture1 = transform.Find("Pannel/root/gift1/GameObject").GetComponent<UITexture>();
		mLabelName2 = transform.Find("Pannel/root/gift2/NR").GetComponent<UILabel>();
		mLabelNum2 = transform.Find("Pannel/root/gift2/num").GetComponent<UILabel>();
		mLabelBless2 = transform.Find("Pannel/root/gift2/NR1").GetComponent<UILabel>();
		mTexture2 = transform.Find("Pannel/root/gift2/GameObject").GetComponent<UITexture>();
		
		mSmallBG = transform.Find("Pannel/root/gift1/boxYellow").gameObject;
		mBigBG = transform.Find("Pannel/root/gift2/boxYellow").gameObject;
	}
	
	public void Init(int roomId)
	{
		mRoomId = roomId;
		path1 = CShopManager.GetIconPath((int)enumBless.Small_Red);
		path2 = CShopManager.GetIconPath((int)enumBless.Big_Red);
		// SetTextureIcon returns whether the icon loaded; a false result is retried each frame in
		// Update.
		mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, path1, new Vector3(110f, 110f, 1f));
		mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, path2, new Vector3(110f, 110f, 1f));
		mLabelName1.text = CTextHelp.GetInstance().GetText("small_red");
		mLabelBless1.text = CTextHelp.GetInstance().GetText("small_bless_des");
		
		mLabelName2.text = CTextHelp.GetInstance().GetText("big_red");
		mLabelBless2.text = CTextHelp.GetInstance().GetText("big_bless_des");
	}
	
	void OnClickSmall()
	{
		mSmallBG.SetActive(true);
		mBigBG.SetActive(false);
		
		mCurrentBlessId = 30006;
		// The bless value comes from a text entry, and int.Parse throws if that entry is not an
		// integer.
		mCurrentBless = int.Parse(CTextHelp.GetInstance().GetText("small_red_bless"));
		mCurrentMaxNum = CPropManager.GetInstance().GetPropAmount(mCurrentBlessId);
		
		ShowDetail();
	}
	
	void OnClickBig()
	{
		mSmallBG.SetActive(false);
		mBigBG.SetActive(true);
		
		mCurrentBlessId = 30007;
		mCurrentBless = int.Parse(CTextHelp.GetInstance().GetText("big_red_bless"));
		mCurrentMaxNum = CPropManager.GetInstance().GetPropAmount(mCurrentBlessId);
		ShowDetail();
	}
	
	
	/// <summary>
	/// Runs after the quick-buy dialog. The diamond price is used when it is nonzero, otherwise the
	/// coin price; for example, diamond 0 and coin 50 give price 50 with bDiamond false. The count
	/// passed here is ignored because buy mode fixes it at 1.
	/// </summary>
	public void OnByToolConfirmCallback(bool bConfirmed, CDataArray userData)
	{
		if (!bConfirmed)
			return ;
		
		CShopConfig.GoodsConfig config = CShopConfig.GetInstance().GetGoodsConfig(mCurrentBlessId);
		if (null == config)
		{
			CMsgManager.GetInstance().PushHintUseTextHelp("NoteGetGoodsInfo");
			return;
		}
		
		bool bDiamond = (0 != config._permanentDiamondPrise);
		InitSendCountWnd((bDiamond ? config._permanentDiamondPrise : config._permanentCoinPrise), mCurrentMaxNum, bDiamond, true);
	}
	
	void ShowDetail()
	{
		// An owned amount of zero or less leads to purchase instead of use.
		if (mCurrentMaxNum <= 0)
		{
			CShopManager.GetInstance().QuickBuySingleItem(mCurrentBlessId, OnByToolConfirmCallback);
			return;
		}
		
		// Use mode: no price, and the count window both starts at and is capped by the owned
		// amount.
		InitSendCountWnd(0, mCurrentMaxNum, false, false);
	}
	
	private void InitSendCountWnd(int price, int count, bool bDiamond, bool bBuy)
	{
		CDataProperty kCurrentItemData = CPropManager.GetLocalProperty(mCurrentBlessId);
		CShopConfig.GoodsConfig config = CShopConfig.GetInstance().GetGoodsConfig(mCurrentBlessId);
		// Without a local property record, no window opens at all; a missing goods config only
		// makes isDiamond default to true.
		if (null == kCurrentItemData)
			return;
		
		ChooseBuyUseBoxInfo kBuyData = new ChooseBuyUseBoxInfo();
		kBuyData.Titlename = "selectnum";
		kBuyData.Configid = mCurrentBlessId;
		kBuyData.Price = price;
		// Buy mode starts at 1, with no MaxCount set here.
		if (bBuy)
			kBuyData.Count = 1;
		else
		{
			kBuyData.Count = count;
			kBuyData.MaxCount = count;
		}
		kBuyData.Name = CPropManager.GetName(mCurrentBlessId);
		kBuyData.IconPath = CShopManager.GetIconPath(mCurrentBlessId);
		
		kBuyData.IsBuyOrUse = bBuy;	
		if (config != null)
			kBuyData.isDiamond = (0 != config._diamond);
		else
			kBuyData.isDiamond = true;
		kBuyData.IsBangzuan = true;
		
		if (bBuy)
		{
			ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(kBuyData);
			ChooseBuyUseNumBoxController.GetInstance().SetBuyListener(OnConfirmAmount, OnCloseAmountWnd);
			ChooseBuyUseNumBoxController.GetInstance().ShowUI();
		}
		else
		{
			ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(kBuyData);
			ChooseBuyUseNumBoxController.GetInstance().SetUseListener(OnConfirmAmount, OnCloseAmountWnd);
			ChooseBuyUseNumBoxController.GetInstance().ShowUI();
		}
	}
	
	/// <summary>
	/// Both overloads act the same: index and cashType are ignored, and amount is cast down to int
	/// before the request.
	/// </summary>
	void OnConfirmAmount(int configId, long amount, int index, int cashType)
	{
		CBlessManager.GetInstance().RequestBless(configId, (int)amount, mRoomId);
		
		OnCloseAmountWnd();
	}
	
	void OnConfirmAmount(int configId, long amount, int index)
	{
		CBlessManager.GetInstance().RequestBless(configId, (int)amount, mRoomId);
		
		OnCloseAmountWnd();
	}
	
	void OnCloseAmountWnd()
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
	}
	
	
	public void OnClickCloseBless()
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Bless);
	}
	
	void Start ()
	{
		OnPageInit();
	}
	
	
	/// <summary>
	/// Polls the owned amounts every frame and updates the labels only when a value has changed.
	/// </summary>
	void Update ()
	{
		int num1 = CPropManager.GetInstance().GetPropAmount((int)enumBless.Small_Red);
		int num2 = CPropManager.GetInstance().GetPropAmount((int)enumBless.Big_Red);
		if (num1 != mOldNum1)
		{
			mOldNum1 = num1;
			mLabelNum1.text = num1.ToString();
		}
		
		if (num2 != mOldNum2)
		{
			mOldNum2 = num2;
			mLabelNum2.text = num2.ToString();
		}
		
		if (!mLoaded1)
		{
			mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, path1, new Vector3(110f, 110f, 1f));
		}
		
		if (!mLoaded2)
		{
			mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, path2, new Vector3(110f, 110f, 1f));
		}
	}
}
