/*
 * Runs a shop page where items are bought with guild contribution, shown in a vertical list whose
 * rows each hold two items. ContriShopManager supplies the item data, the contribution value and
 * the buy requests, and Awake registers this component with it as ContriShopInstance. OnPageInit
 * must run first; SetPreData then sizes the list from the total item count, Refresh fills rows
 * from the loaded items, and OnScrollPosChanged asks for the next batch near the end of the
 * scroll. A purchase goes through either a one-step confirm panel or the shared quantity chooser,
 * depending on the item id. Update keeps the shown contribution in step with the main role's
 * network property.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Net.Protocol;

public class uiContriShop : MonoBehaviour
{
    // 贡献值
    private UILabel mMyContri;

    // 详细信息
    private GameObject mDetail;

    // 购买界面
    private GameObject mBuyConfim;

    // 列表
    private DMListView mDMListViewContri;

    // 是否同步过预数据
    private bool mPredataSet = false;

    // 下次请求索引
    private int mRequestIndex = 0;

    // 总计数量
    private int mTotalCount = 0;

    // 购买对象icon
    private UITexture mBuyTexture;

    // 购买的id
    private int mBuyId = 0;

    // 购买对象数量
    private UILabel mLabelBuyNum;

    // 购买对象名称
    private UILabel mLabelBuyName;

    // 价格文字
    private UILabel mLabelContri;

    /// <summary>
    /// Set once in OnPageInit from the localized price-name text.
    /// </summary>
    private UILabel mLabelPriceName;

    /// <summary>
    /// Last contribution value shown. SetPreData sets it, and Update compares it with the role
    /// property so the label is redrawn only when the value changes.
    /// </summary>
    private int mCon = 0;

    /// <summary>
    /// Guards OnPageInit so the child lookups and list setup run only once per component.
    /// </summary>
    private bool isPageInit;

    /// <summary>
    /// Looks up child widgets by fixed hierarchy paths that SetPreData, Refresh and ShowBuy later
    /// use. If a path no longer matches, Find returns null and the GetComponent call on it throws.
    /// </summary>
    public void OnPageInit()
    {
        if (false == this.isPageInit)
        {
            this.isPageInit = true;
            mBuyId = 0;
            this.mMyContri = this.transform.Find("Panel/uiRootMin/title/root 2").GetComponent<UILabel>();
            this.mDetail = this.transform.Find("wnd_Detail").gameObject;
            this.mBuyConfim = this.transform.Find("bancePanel").gameObject;
            this.mDMListViewContri = this.transform.Find("Panel/PanelList").GetComponent<DMListView>();
            this.mBuyTexture = this.transform.Find("bancePanel/panel/uiRootMin/icon").GetComponent<UITexture>();
            this.mLabelBuyNum = this.transform.Find("bancePanel/panel/uiRootMin/100").GetComponent<UILabel>();
            this.mLabelBuyName = this.transform.Find("bancePanel/panel/uiRootMin/balancedress/txt").GetComponent<UILabel>();
            this.mLabelContri = this.transform.Find("bancePanel/panel/uiRootMin/balancedress/content/allnumber/num03").GetComponent<UILabel>();
            this.mLabelPriceName = this.transform.Find("bancePanel/panel/uiRootMin/balancedress/content/allnumber/price").GetComponent<UILabel>();
            this.mLabelPriceName.text = CTextHelp.GetInstance().GetText("GuildShop_PriceName");
            this.mDMListViewContri.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min, DMListView.ShowCondition.Always);
        }
    }

    // 页面显示
    public void OnPageShow()
    {
        // Hides the chat shortcut button while this page is up. OnPageHide shows it again, so the
        // two calls stay paired.
        CChatManager.GetInstance().SetOpenChatBtnVisible(false);
    }

    // 页面隐藏
    public void OnPageHide()
    {
        CChatManager.GetInstance().SetOpenChatBtnVisible(true);
    }
    /// <summary>
    /// Stores the contribution and total count on every call, but builds the rows only until a
    /// non-empty list has been laid out. After that, calls just update the number and the count
    /// that OnScrollPosChanged compares against.
    /// </summary>
    public void SetPreData(int totalCount, int con)
    {
        mCon = con;
        this.mMyContri.text = con.ToString();
        mTotalCount = totalCount;
        // 设置列表记录数量
        // 设置过预数据,直接退出
        if (true == this.mPredataSet)
        {
            return;
        }

        int nCount;
        // Two items per row, so the row count is the item count halved and rounded up: 7 items
        // give 3 + 1 = 4 rows, 8 items give 4 rows, 0 gives 0.
        if(0 == totalCount % 2)
        {
            nCount = totalCount / 2;
        }
        else
        {
            nCount = totalCount / 2 + 1;
        }
        this.mDMListViewContri.SetCount(nCount);

        // 设置列表数据
        for (int nIndex = 0; nIndex < nCount; nIndex++)
        {
            Transform oCell = this.mDMListViewContri.GetChild(nIndex);
            // Rows start empty; Refresh fills them once item data is loaded.
            oCell.GetComponent<ContriShopCell>().Init(null, null);
        }

        // 列表重置
        this.mDMListViewContri.Reset();
        // Left false for an empty list so that a later call with a non-zero total can still build
        // the rows.
        if (nCount != 0)
        {
            this.mPredataSet = true;
        }

        // 从商品和抽屉页面返回回调
        Camera oCameraUI = IHelp.GetUICamera();
        if (null != oCameraUI)
        {
            // Registers this page as the return target on the UI camera. DontRequireReceiver keeps
            // SendMessage quiet if nothing there handles the message. This is reached only on a
            // call that builds rows, and OnClkReturn clears it.
            oCameraUI.transform.SendMessage("SetWatchReturnObj", this.gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Clears the return target registered in SetPreData, then switches to the guild page.
    /// </summary>
    private void OnClkReturn()
    {
        // 清除返回回调
        Camera oCameraUI = IHelp.GetUICamera();
        if (null != oCameraUI)
        {
            oCameraUI.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Guild);
    }

    /// <summary>
    /// If the list was never sized but the manager now reports a count, it calls SetPreData first
    /// with the manager's count and contribution. Then every row is filled from the manager's
    /// loaded items.
    /// </summary>
    public void Refresh()
    {
        if (mDMListViewContri.GetCount() == 0 && ContriShopManager.GetInstance().Count != 0)
        {
            SetPreData(ContriShopManager.GetInstance().Count, ContriShopManager.GetInstance().MyContri);        
        }
        int nCount = this.mDMListViewContri.GetCount();
        // Takes one less than the loaded item count. With 8 items it becomes 7, so the
        // next scroll request starts at 8.
        mRequestIndex = ContriShopManager.GetInstance().GetCount() - 1;
        // 设置列表数据
        for (int nIndex = 0; nIndex < nCount; nIndex++)
        {
            // Row n takes items 2n and 2n+1, so row 3 shows items 6 and 7.
            int nIndexLeft = nIndex * 2;
            int nIndexRight = nIndex * 2 + 1;
            ContriShopItemData left = ContriShopManager.GetInstance().GetData(nIndexLeft);
            ContriShopItemData right = ContriShopManager.GetInstance().GetData(nIndexRight);
            Transform oCell = this.mDMListViewContri.GetChild(nIndex);
            oCell.GetComponent<ContriShopCell>().Init(left, right);
        }
    }

    // 滑动位置改变
    private void OnScrollPosChanged(float fValue)
    {
        // Past 75% of the scroll range, the next batch is requested unless all mTotalCount items
        // are already loaded. The range covers 20 items: with mRequestIndex at 7 it asks for 8 to
        // 27. mRequestIndex changes only in Refresh, so until then each qualifying scroll sends
        // the same range.
        if (fValue > 0.75)
        {
            int nCount = ContriShopManager.GetInstance().GetCount();
            if (nCount >= this.mTotalCount)
            {
                return;
            }
            else
            {
                // 请求下一批数据
                ContriShopManager.GetInstance().RequestNewData(this.mRequestIndex + 1, this.mRequestIndex + 20);
            }           
        } 
    }

    public void ShowDetail(int id)
    {      
        // Activates the detail window and calls SetAboutAvatar(false) on it before SetDetail, so
        // the flag is in place when the details are set.
        mDetail.SetActive(true);
        mDetail.GetComponent<DetailWnd>().SetAboutAvatar(false);
        mDetail.GetComponent<DetailWnd>().SetDetail(id);
    }

    public void ShowBuy(int id, int num, string iconpath, string name, int contri)
    {
        // Ids of 10000000 or more use the one-step confirm panel and store the id for OnClickBuy.
        // Smaller ids open the quantity chooser with contri as the unit price, num as the count
        // and -1 as the index.
        if (id >= 10000000)
        {
            mBuyConfim.SetActive(true);
            mBuyId = id;
            mBuyTexture.mainTexture = IResourceManager.GetInstance().CreateResource(iconpath, false) as Texture2D;
            mLabelBuyNum.text = num.ToString();
            mLabelContri.text = contri.ToString();
            mLabelBuyName.text = string.Format(CTextHelp.GetInstance().GetText("contri_shop_buy"), name); ;
        }
        else
        {
            OpenAmountWnd(id, contri, num,name,iconpath,-1);
        }
    }

    // 关闭购买二级界面
    private void OnCloseBuy()
    {
        mBuyConfim.SetActive(false);
    }

    // 点击购买
    private void OnClickBuy()
    {
        // Sends the buy for the id stored by ShowBuy, using the RequestBuy form that takes no
        // amount.
        mBuyConfim.SetActive(false);
        ContriShopManager.GetInstance().RequestBuy(mBuyId);
    }

    /// <summary>
    /// 打开选择数量界面
    /// </summary>
    /// <param name="configId"></param>
    /// <param name="price"></param>
    /// <param name="count"></param>
    /// <param name="name"></param>
    /// <param name="iconpath"></param>
    /// <param name="index"></param>
    private void OpenAmountWnd(int configId, int price, long count, string name, string iconpath, int index)
    {
        // Fills a ChooseBuyUseBoxInfo for the shared quantity box and flags it as a
        // contribution-shop purchase. It registers OnConfirmAmount and OnCloseAmountWnd as the
        // box's callbacks before showing it.
        ChooseBuyUseBoxInfo data = new ChooseBuyUseBoxInfo();
        data.Titlename = "selectnum";
        data.Configid = configId;
        data.Price = price;
        data.Count = (int)count;
        data.Name = name;
        data.IconPath = iconpath;
        data.isContribShop = true;
        data.IsBuyOrUse = true;
        ChooseBuyUseNumBoxController.GetInstance().SetOpenChooseNumBox(data);
        ChooseBuyUseNumBoxController.GetInstance().SetBuyListener(OnConfirmAmount, OnCloseAmountWnd);
        ChooseBuyUseNumBoxController.GetInstance().ShowUI();
    }

    // 确认数量回调
    private void OnConfirmAmount(int configId, long amount, int index,int cashType)
    {
        // Compares the cached contribution with the chooser's total cost. When the player is
        // short, it shows a hint and returns with the chooser still open, so the amount can be
        // changed. Otherwise it closes the chooser and sends the buy with the chosen amount. The
        // index and cashType arguments are not used.
        if (ContriShopManager.GetInstance().MyContri < ChooseBuyUseNumBoxController.GetInstance().GetTotalValue())
        {
            string strHint = CTextHelp.GetInstance().GetText("contri_shop_error");
            CMsgManager.GetInstance().PushHint(strHint, true);
            return;
        }
        OnCloseAmountWnd();
        ContriShopManager.GetInstance().RequestBuy(configId, (int)amount);
    }

    // 关闭选择数量相关界面
    private void OnCloseAmountWnd()
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Amount);
    }

    private void OnClickHelp()
    {       
        // Switches the message box to left alignment for the multi-line help. OnClickCallBack sets
        // it back to centre when the box is answered, so later boxes are not left-aligned.
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
        // Joins four localized help lines with CRLF separators.
        string strMsg = CTextHelp.GetInstance().GetText("contri_help_1");
        strMsg += "\r\n";
        strMsg += CTextHelp.GetInstance().GetText("contri_help_2");
        strMsg += "\r\n";
        strMsg += CTextHelp.GetInstance().GetText("contri_help_3");
        strMsg += "\r\n";
        strMsg += CTextHelp.GetInstance().GetText("contri_help_4");
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, strMsg, OnClickCallBack);
    }

    private void OnClickCallBack(bool bConfirmed, CDataArray userData)
    {
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Center);
    }

    private void Awake()
    {
        // Registers with the manager when the component is created, before any page call.
        ContriShopManager.GetInstance().ContriShopInstance = this;
    }

    private void Update()
    {
        // Reads GuildContribute every frame and shows -1 as 0. On a change it updates the label
        // and writes the value into the manager, which OnConfirmAmount checks against the purchase
        // cost.
        int gc = IHelp.GetMainRole().GetNetProperty().GetInt("GuildContribute", 0);
        if (gc == -1)
        {
            gc = 0;
        }
        if (mCon != gc)
        {
            mCon = gc;
            mMyContri.text = gc.ToString();
            ContriShopManager.GetInstance().MyContri = mCon;
        }
    }
}
