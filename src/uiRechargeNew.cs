/*
 * Runs the recharge page: a VIP progress header, a vertical list of rows each holding two recharge
 * products, and an optional web-pay sub view. Update rebuilds the list on the first frame after
 * each show and whenever CRechargeConfig raises its change or refresh flags. It redraws the header
 * when CRechargeManager asks for a progress refresh, and it clears each flag once handled.
 * OnPageShow starts the manager's property watching and OnPageHide stops it, so the two calls come
 * in pairs. The web-pay view is built from a prefab on first use, and OnDestroy releases that
 * prefab's cached resource.
 */
using UnityEngine;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Logic;
using ZaldaDor.Net;


using ZaldaDor;


using System;

using System.Linq;
using System.Net.Sockets;
using System.Web;

using System.Xml.Serialization;

public class uiRechargeNew : MonoBehaviour
{
    /// <summary>
    /// Starts at 250 and is replaced in OnPageInit by the foreground sprite's x scale, so progress
    /// is measured in that scale's units.
    /// </summary>
    private float s_ProgressBarLength = 250;


    private UITexture m_VipLevel;
    private UISprite m_SprBarForeground;
    private UILabel m_MoneyProgress;
    private UILabel m_RechargeDesc;
    private DMListView m_RechargeUnitList;
    private Transform m_previlegeBtn;
	/// <summary>
	/// Web-pay view, created lazily by OnShowSubPage and kept for later shows.
	/// </summary>
	GameObject m_subView;

    private bool m_bShowNormal;

    void OnDestroy()
    {

        if(null != m_subView)
        {
            IHelp.GetResManager().ClearCache("Localization/THAI/Prefab/Dualcurrency/WndWebPay"); m_subView = null;
        }
    }

    private bool isPageInit = false;
    public void OnPageInit()
    {
        if (isPageInit)
            return;

        isPageInit = true;

        m_VipLevel = transform.Find("root/uiRootMin/root/title/VIP").GetComponent<UITexture>();
        m_MoneyProgress = transform.Find("root/uiRootMin/root/title/txtMoneyProgress").GetComponent<UILabel>();
        m_RechargeDesc = transform.Find("root/uiRootMin/root/title/desc").GetComponent<UILabel>();
        m_previlegeBtn = transform.Find("root/uiRootMin/root/title/btnPrivilege");
        m_RechargeUnitList = transform.Find("RechargeCellList").GetComponent<DMListView>();
        m_SprBarForeground = transform.Find("root/uiRootMin/root/title/progressBar/foreground/jingyan").GetComponent<UISprite>();
        if (m_SprBarForeground != null)
        {
            s_ProgressBarLength = m_SprBarForeground.transform.localScale.x;
        }
        m_RechargeUnitList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min, DMListView.ShowCondition.WhenDragging);


        CWndController.GetInstance().SetAnimationRoot(enumPersonPage.PersonPage_Recharge, new GameObject[] { transform.Find("root/uiRootMin/root").gameObject , transform.Find("RechargeCellList").gameObject});
    }

    /// <summary>
    /// Clearing m_IsInitialized makes the next Update rebuild the product list. The privilege
    /// button is hidden while in the "waitingroom" level.
    /// </summary>
    private void OnPageShow()
    {
        m_IsInitialized = false;

        CRechargeManager.GetInstance().StartWatchPropertyChange();
        _InitBaseInfo();
        if (CLevelManager.GetInstance().IsLevel("waitingroom"))
        {
            CMiscHelp.SetActive(m_previlegeBtn, false);
        }
        else
        {
            CMiscHelp.SetActive(m_previlegeBtn, true);
        }
    }

    /// <summary>
    /// Also turns the avatar back on when the workshop upgrade page exists and has a model.
    /// </summary>
    private void OnPageHide()
    {
        CRechargeManager.GetInstance().StopWatchPropertyChange();

        if (CWndController.GetInstance().IsExist(enumPersonPage.PersonPage_MagicWorkShopUpgrade))
        {
            if (MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel() != null)
            {
                CMiscHelp.SetAvatarVisible(true);
            }
        }
    }


    /// <summary>
    /// A nonzero argument shows the list and hides the sub view. Zero creates the sub view once,
    /// wires its pay button, and shows it instead of the list.
    /// </summary>
    void OnShowSubPage(int ifMain)
    {
        m_bShowNormal = (ifMain == 0 ? false : true);

        if (m_bShowNormal)
        {
            CMiscHelp.SetActive(m_subView, false);
            CMiscHelp.SetActive(m_RechargeUnitList, true);
            return;
        }

        if (null == m_subView)
        {
            m_subView = CMiscHelp.Instantiate("Localization/THAI/Prefab/Dualcurrency/WndWebPay") as GameObject;
            if (null != m_subView)
            {
                m_subView.name = "WndWebPay";
                m_subView.transform.parent = this.transform;
                m_subView.transform.localScale = Vector3.one;
                m_subView.transform.localPosition = new Vector3(0, 0, -1);
				Transform btnPay = m_subView.transform.Find("root/uiRootMin/btnPay");
                if (null != btnPay) { UIEventListener.Get(btnPay.gameObject).onClick += OnClkWebPayBtnOK; }
           }
        }
        CMiscHelp.SetActive(m_RechargeUnitList, false);
        CMiscHelp.SetActive(m_subView, true);
    }

    /// <summary>
    /// OnShowSubPage overwrites m_bShowNormal from its argument. Example: starting from false, the
    /// flag becomes true here, 0 is passed, and the sub view is shown with the flag back at false.
    /// </summary>
    void OnClkWebPay(GameObject destObj)
    {
        m_bShowNormal = !m_bShowNormal;
        OnShowSubPage(m_bShowNormal ? 0 : 1);
    }
	
	void OnClkWebPayBtnOK(GameObject destObj)
	{
		// Asks the platform plugin to run "ShowThaiPay" with an empty argument.
		CPluginCallAdapter.DoPluginSetFunc("ShowThaiPay", string.Empty);
	}
	
    #region buttonCallBack
    private void OnBtnClickCallback(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }
        switch (destObj.name)
        {
            // Leaving for the VIP page hides this page first.
            case "btnPrivilege":
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Recharge);
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_VIP);
                break;

            case "btnClose":
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Recharge);
                break;

            default:
                break;
        }
    }
    #endregion


    private bool m_IsInitialized = false;

    private void Awake()
    {
        m_IsInitialized = false;
    }

    /// <summary>
    /// Flags are cleared before the rebuild, so a change raised during it is still seen next frame.
    /// Rows are ceil(count / 2). For example, 5 units make 3 rows fed index pairs (0,1), (2,3) and
    /// (4,5). Index 5 is past the count, and that cell hides if the lookup returns null.
    /// </summary>
    void Update()
    {
        if (!m_IsInitialized || CRechargeConfig.IsRechargeUnitChange || CRechargeConfig.IsNeedRefreshData)
        {
            m_IsInitialized = true;
            CRechargeConfig.IsNeedRefreshData = false;
            CRechargeConfig.IsRechargeUnitChange = false;

            int count = CRechargeConfig.GetEnabledUnitCount();
            int rowCount = Mathf.CeilToInt((float)count / s_RowCellCount);
            m_RechargeUnitList.SetCount(rowCount, "Prefab/ui/Dualcurrency/NewRechargeRow");
            int i = 0, j = 0;
            while (i < count)
            {
                m_RechargeUnitList.GetChild(j).GetComponent<uiRechargeRow>().SetData(
                    CRechargeConfig.GetEnabledUnitByIndex(i), CRechargeConfig.GetEnabledUnitByIndex(i + 1));
                i += s_RowCellCount;
                ++j;
            }
        }

        // Redraws the header once per request, then lowers the manager's flag.
        if (CRechargeManager.GetInstance().IsNeedRefreshProgressbar)
        {
            CRechargeManager.GetInstance().IsNeedRefreshProgressbar = false;
            _InitBaseInfo();
        }
    }

    /// <summary>
    /// The next level is the current one plus 1 whenever the current level is at most the maximum.
    /// Progress is the invested share of the next level's price times the bar length, rounded. It
    /// is hidden below 5 and snapped to full within 20 of the end. Example: length 250, 300
    /// invested of 1000 gives 75, while 940 gives 235, which snaps to 250.
    /// </summary>
    private void _InitBaseInfo()
    {
        int curVIPLevel = CVipManager.GetInstance().GetVipLevelFromSvr();
        int nextVIPLevel = (curVIPLevel <= CVipManager.GetInstance().MAX_VIP_LEVEL()) ? curVIPLevel + 1 : CVipManager.GetInstance().MAX_VIP_LEVEL();
        float curVipNeedRmb = CVipConfig.GetLevelRMB(curVIPLevel);
        float nextVipNeedRmb = CVipConfig.GetLevelRMB(nextVIPLevel);
        float rmbInvested = CVipManager.GetInstance().GetRechargedValueFromSvr();
		 
		if (nextVIPLevel > 0 && nextVipNeedRmb > 0.0f)
		{
			float displayProgress = Mathf.Round((rmbInvested / nextVipNeedRmb)
					* s_ProgressBarLength);
			displayProgress = Mathf.Clamp(displayProgress, 0.0001f, s_ProgressBarLength);


			m_MoneyProgress.text = rmbInvested + "/" + nextVipNeedRmb;
	
			if (displayProgress < 5.0f)
			{
				m_SprBarForeground.gameObject.SetActive(false);
			}
			else
			{
				m_SprBarForeground.gameObject.SetActive(true);
				if (displayProgress > s_ProgressBarLength - 20.0f)
				{
					m_SprBarForeground.gameObject.SetActive(true);
					displayProgress = s_ProgressBarLength;
				}
				CMiscHelp.SetObjectScaleX(m_SprBarForeground.gameObject, displayProgress);
			}
	
			float needMoney = nextVipNeedRmb - rmbInvested;
			// Players at level 0 or below get the non-VIP wording. The arguments are the remaining
			// money, the color for "VIP" plus the next level, and the next level.
			string tmpLan = CTextHelp.GetInstance().GetText(curVIPLevel <= 0 ? "vip_recharge_progress_desc_non_vip" : "vip_recharge_progress_desc_vip");
			tmpLan = string.Format(tmpLan,
					CMiscHelp.ToMoneyFormat(needMoney.ToString()),
					ColorMap.GetColorValue("VIP"+nextVIPLevel),
					nextVIPLevel.ToString());
	
			m_RechargeDesc.text = tmpLan;
		}
		else
		{
			// 已经是满值vip
			m_MoneyProgress.gameObject.SetActive(false);
            // Reached when the next level is 0 or its price is not positive, and only the
            // end-of-scale text with the current level remains.
            m_VipLevel.gameObject.SetActive(false);
			m_SprBarForeground.gameObject.SetActive(true);
			
			m_RechargeDesc.text = string.Format(CTextHelp.GetInstance().GetText("vip_recharge_progress_desc_at_end"),
					ColorMap.GetColorValue("VIP"+curVIPLevel),
					curVIPLevel.ToString());
		}
    }


    /// <summary>
    /// Stride of the rebuild loop and divisor for the row count, matching the left and right cells
    /// of each row.
    /// </summary>
    private static readonly int s_RowCellCount = 2;

}
