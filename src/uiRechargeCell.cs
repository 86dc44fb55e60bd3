/*
 * Shows one recharge product in a cell: icon, description, title, price, recommended marker,
 * gift-diamond hint, and a first or double recharge note, all filled from a CRechargeUnit by
 * SetData. The icon comes from the resource manager, and while it is not available a spinning wait
 * texture is shown and Update retries until the real texture arrives. _BuyProduct checks that
 * recharge is enabled, records the request, highlights the cell, and asks for confirmation.
 * OnMsgBoxClkCallBack removes the highlight and, on confirm, hands the product to the recharge
 * manager. OnPageInit must run before SetData, because it finds the child widgets.
 */
using UnityEngine;

using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Net;


using ZaldaDor;

public class uiRechargeCell : MonoBehaviour
{
    private UISprite m_RechargeIconBG;
    private UITexture m_RechargeIcon;
    private UILabel m_RechargeDesc;
    private UILabel m_DiamondCount;
    private UILabel m_Money;
    private GameObject m_RecommendIcon;
    // 单倍充值时有的多倍充值图标
    private GameObject m_FirstRechargeIcon;
    private GameObject m_StateActive;
    private GameObject m_StateDeactive;
    // 充值显示
    private UILabel m_FstRechargeAwardDesc;

    private bool isPageInit = false;
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_RechargeIconBG = transform.Find("iconBG").GetComponent<UISprite>();
            m_RechargeIcon = transform.Find("icon").GetComponent<UITexture>();
            m_RechargeDesc = transform.Find("Infor/desc").GetComponent<UILabel>();
            m_DiamondCount = transform.Find("Infor/diamondCnt").GetComponent<UILabel>();
            m_Money = transform.Find("Infor/moneyCnt").GetComponent<UILabel>();
            m_RecommendIcon = transform.Find("iconRecommend").gameObject;
            m_FirstRechargeIcon = transform.Find("iconFirstRecharge").gameObject;
            m_StateActive = transform.Find("bgActive").gameObject;
            m_StateDeactive = transform.Find("bgDeactive").gameObject;
            m_FstRechargeAwardDesc = transform.Find("Infor/firstTopup").GetComponent<UILabel>();
        }
    }


    /// <summary>
    /// Not looked up by OnPageInit, yet SetData writes to it, so this reference has to be assigned
    /// from outside the class.
    /// </summary>
    public UILabel m_RechargeReturn;


    /// <summary>
    /// Null means the cell has no product, and _LoadIcon then reports the icon as ready.
    /// </summary>
    private CRechargeUnit m_Data;
    /// <summary>
    /// False while only the wait texture is shown, which keeps Update calling _LoadIcon each frame.
    /// </summary>
    private bool m_IconReady;

    private void Awake()
    {
        m_Data = null;
        m_IconReady = false;
    }

    private void Update()
    {
        if (!m_IconReady)
        {
            m_IconReady = _LoadIcon();
        }
    }

    /// <summary>
    /// A null unit hides the whole cell and keeps the previous m_Data. A real unit reactivates the
    /// cell and starts the icon load at once.
    /// </summary>
    public void SetData(CRechargeUnit info)
    {
        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        m_Data = info;
        m_IconReady = _LoadIcon();
        m_RechargeDesc.text = info.Description;
        m_DiamondCount.text = info.Title;

        // 赠送钻石提示
        int giftCount = info.TotalDiamondCount - info.DiamondCount;

        // The gift count is total diamonds minus base diamonds. For example, 660 total and 600
        // base gives a hint for 60.
        string tmpLan = string.Format(CTextHelp.GetInstance().GetText("rechargereturn_content"), giftCount);
        m_RechargeReturn.text = tmpLan;

        // Hidden when there is no bonus or a negative one.
        if (giftCount <= 0)
            m_RechargeReturn.gameObject.SetActive(false);

        m_Money.text = info.RmbSign + CMiscHelp.ToMoneyFormat(info.RmbCount.ToString());

        CMiscHelp.SetActive(m_RecommendIcon, info.IsRecommend);
        m_StateActive.gameObject.SetActive(false);
        m_StateDeactive.gameObject.SetActive(true);

        // With the all-products double flag at 1, the decision is per product. The award note and
        // icon appear only when JudgeByProductID returns false.
        if (IHelp.GetMainRole().GetNetProperty().GetInt("AllProdDoubleOpen", 0) == 1)
        {
            bool shouldShowBtn = CRechargeConfig.JudgeByProductID(info.ID);

            if (shouldShowBtn == false)
            {
                 tmpLan = CTextHelp.GetInstance().GetText("FstRechargeAwardDesc");
                m_FstRechargeAwardDesc.text = string.Format(tmpLan, info.DiamondCount.ToString());
                m_FstRechargeAwardDesc.gameObject.SetActive(true);
                CMiscHelp.SetActive(m_FirstRechargeIcon,
                    !shouldShowBtn);
            }
            else
            {
                m_FstRechargeAwardDesc.gameObject.SetActive(false);
                CMiscHelp.SetActive(m_FirstRechargeIcon, false);

            }
        }
        else
        {
            // Otherwise the note and icon appear only when the DoubleRecharge property is 0. A
            // missing property reads as -1, which hides them.
            int iValue = (
                (IHelp.GetMainRole().GetNetProperty().GetInt("DoubleRecharge", -1) == 0) ? 1 : 0);

            bool isDoubleRechargeOpend = (iValue == 1);

            if (isDoubleRechargeOpend)
            {
                tmpLan = CTextHelp.GetInstance().GetText("FstRechargeAwardDesc");
                m_FstRechargeAwardDesc.text = string.Format(tmpLan, info.DiamondCount.ToString());
                m_FstRechargeAwardDesc.gameObject.SetActive(true);
                CMiscHelp.SetActive(m_FirstRechargeIcon,
                    isDoubleRechargeOpend);
            }
            else
            {
                m_FstRechargeAwardDesc.gameObject.SetActive(false);
                CMiscHelp.SetActive(m_FirstRechargeIcon, false);
            }
        }
    }

    /// <summary>
    /// Returns true when there is no product or the real texture loaded, and false while the wait
    /// texture stands in.
    /// </summary>
    private bool _LoadIcon()
    {
        if (m_Data == null)
        {
            return true;
        }
        Texture2D image = IResourceManager.GetInstance().CreateResource(m_Data.IconPath) as Texture2D;
        if (null == image)
        {
            Texture2D loadingImage = IResourceManager.GetInstance().GetTexture("ui/personal/wait");

            if (null != loadingImage)
            {
                m_RechargeIcon.mainTexture = loadingImage;
                float degree = Time.timeSinceLevelLoad;
                // Spins the wait texture one full turn per second, using the fractional part of
                // level time. For example, 12.25 s gives 360 - 90 = 270 degrees.
                degree = 360.0f - 360.0f * (degree - Mathf.Floor(degree));
                m_RechargeIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, degree);
                // Sized to the wait texture's pixel dimensions, while the real icon instead copies
                // the background's scale and resets the rotation.
                m_RechargeIcon.transform.localScale = new Vector3(
                    loadingImage.width, loadingImage.height, 1.0f);
            }
        }
        else
        {
            m_RechargeIcon.mainTexture = image;
            m_RechargeIcon.transform.localScale = m_RechargeIconBG.transform.localScale;
            m_RechargeIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }
        m_RechargeIcon.gameObject.SetActive(true);
        return (null != image); // 当显示模糊小图时，页需要继续_LoadIcon。
    }


    /// <summary>
    /// An "enableRecharge" value of 0, or a missing one, shows a hint and stops before any
    /// statistics or highlight.
    /// </summary>
    private void _BuyProduct()
    {
        if (CNetServerConfig.GetInstance().GetConfigInt("enableRecharge", 0) == 0)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("RechargeNotOpen", true);
            return;
        }
        CInputStatistics.Increase(SIT.RequestRecharge, m_Data.ID, (int)CRechargeManager.GetInstance().RequestFrom);
        // Keeps the cell highlighted until the message box answers, and the callback switches it
        // back.
        m_StateActive.gameObject.SetActive(true);
        m_StateDeactive.gameObject.SetActive(false);


        //本地需求，导致此处必须走配置文件
        string content = CRechargeConfig.GetConfirmTipByID(m_Data.ID);
        // With no configured tip for this product, the generic "Recharge" text is formatted with
        // price and diamond count.
        if (string.IsNullOrEmpty(content))
        {
            content = CTextHelp.GetInstance().GetText("Recharge");
            content = string.Format(content, m_Data.RmbCount.ToString(), m_Data.DiamondCount);
        }
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, content, OnMsgBoxClkCallBack);


    }

    /// <summary>
    /// Restores the normal background whether or not the player confirmed. Only a confirm passes
    /// m_Data on.
    /// </summary>
    private void OnMsgBoxClkCallBack(bool bConfirmed, CDataArray userData)
    {
        m_StateActive.gameObject.SetActive(false);
        m_StateDeactive.gameObject.SetActive(true);
        if (!bConfirmed)
        {
            return;
        }

        CRechargeManager.GetInstance().ProcessRecharge(m_Data);
    }

}
