/*
 * Shows a purchase confirmation panel for one shop item. OpenWnd fills in the price, the currency
 * icon, the question text and an optional tag badge from a data array, then hides the avatar and
 * shows the panel. The item icon is loaded through the resource manager; until the texture is
 * available, a spinning wait texture stands in and Update retries the load every frame. OnConfirm
 * hands the same data array back through the stored callback, and both OnConfirm and OnClose
 * restore the avatar and hide the panel. OpenWnd uses the widgets directly, so they must be bound
 * first, for example by OnPageInit.
 */
using UnityEngine;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;

public class ScenePersonalShopActivitybuying : MonoBehaviour
{
    public UITexture m_icon;
    public UISprite m_uiTag;
    public UILabel m_labelTag;
    public UILabel m_LabelAsk;
    public UILabel m_LabelPrise;
    public UILabel m_LabelLimit;

    public UISprite m_goldIcon;

    /// <summary>
    /// True once the real icon texture is shown; while false, Update calls LoadItemIcon again every
    /// frame.
    /// </summary>
    public bool m_bLoad;
    private int m_nConfigid;
    private ScenePersonalWndShop.OnClickMsgCallBack m_CallBack;
    private CDataArray m_data;

    /// <summary>
    /// Makes OnPageInit run its path lookups only once, however often it is called.
    /// </summary>
    private bool isPageInit = false;
    public void OnPageInit()
    {
        if ( !isPageInit )
        {
            isPageInit = true;
            m_icon = transform.Find("uiRootMin/Infor/icon").GetComponent<UITexture>();
            m_uiTag = transform.Find("uiRootMin/Infor/Tag").GetComponent<UISprite>();
            m_LabelAsk = transform.Find("uiRootMin/Infor/LabelAsk").GetComponent<UILabel>();
            m_LabelPrise = transform.Find("uiRootMin/Infor/LabelPrise").GetComponent<UILabel>();
            m_LabelLimit = transform.Find("uiRootMin/Infor/LabelLimit").GetComponent<UILabel>();
            m_labelTag = transform.Find("uiRootMin/Infor/Label_tag").GetComponent<UILabel>();
            m_goldIcon = transform.Find("uiRootMin/Infor/goldIcon").GetComponent<UISprite>();
        }
    }
    void Start()
    {
        m_bLoad = false;
    }

    void Update()
    {
        if (!m_bLoad)
        {
            m_bLoad = LoadItemIcon(m_nConfigid);
        }
    }

    public void OpenWnd(ZaldaDor.CDataArray userData, ItemTag nTag, int nTime, int nNum, ScenePersonalWndShop.OnClickMsgCallBack callBack)
    {
        m_data = userData;
        CMiscHelp.SetAvatarVisible(false);
        gameObject.SetActive(true);
        m_bLoad = false;
        m_CallBack = callBack;
        // Falls back to -1 when the data array has no item id.
        m_nConfigid = m_data.GetInt(enum_GBV_Index.enum_GBV_Index_ItemId, -1);
		int nPrice;
		// A PayType above zero selects the gold price from the Discount field; zero or below
		// selects the diamond price from DiscountDiamond.
		if (m_data.GetInt(enum_GBV_Index.enum_GBV_Index_PayType,0)>0)
        {
            nPrice = m_data.GetInt(enum_GBV_Index.enum_GBV_Index_Discount, 0);
            m_goldIcon.spriteName = "goldIcon";
            m_LabelPrise.text = string.Format(CTextHelp.GetInstance().GetText("BuyingGold", ""), nPrice);
        }
        else
        {
			nPrice = m_data.GetInt(enum_GBV_Index.enum_GBV_Index_DiscountDiamond     ,0);
            m_goldIcon.spriteName = "icon_diamond";
            m_LabelPrise.text = string.Format(CTextHelp.GetInstance().GetText("BuyingDiamond", ""), nPrice);
        }

        // Tries the icon at once; if it is not ready yet, Update keeps retrying.
        m_bLoad = LoadItemIcon(m_nConfigid);
        m_LabelAsk.text = string.Format(CTextHelp.GetInstance().GetText("WndShop_buying_label_ask", ""), CShopConfig.GetInstance().GetName(m_nConfigid));

        // Both badge widgets start hidden, so a tag with no case below shows no badge.
        // m_LabelLimit is written only in the LIMTN and LIMTT cases.
        m_uiTag.gameObject.SetActive(false);
        m_labelTag.gameObject.SetActive(false);

        switch (nTag)
        {
            case ItemTag.HOT:
                m_labelTag.gameObject.SetActive(true);
                m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_hot", "");
                m_uiTag.gameObject.SetActive(true);
                m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_hot_bg", "");
                break;
            case ItemTag.LIMTN:
                m_labelTag.gameObject.SetActive(true);
                m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_limitecount", "");
                m_LabelLimit.text = string.Format(CTextHelp.GetInstance().GetText("SurplusNum"), nNum);
                m_uiTag.gameObject.SetActive(true);
                m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_limitecount_bg", "");
                break;
            case ItemTag.GROUP:
                m_labelTag.gameObject.SetActive(true);
                m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_group", "");
                m_uiTag.gameObject.SetActive(true);
                m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_group_bg", "");
                break;
            case ItemTag.LIMTT:
                m_labelTag.gameObject.SetActive(true);
                m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_limitetime", "");
                m_uiTag.gameObject.SetActive(true);
                m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_limitetime_bg", "");
                // Overrides the sprite name read from the text table on the line above, so the
                // limited-time badge always uses "lable_Time".
                m_uiTag.spriteName = "lable_Time";

                #region time
                // Treats nTime as seconds. For example, 90000 gives 1 day and 90000/3600 = 25, 25
                // % 24 = 1 hour, so the day-and-hour text is used; 7200 gives 0 days and 2 hours.
                int nTempDay = nTime / (24 * 3600);
                int nTempHour = nTime / 3600 % 24;
                if (nTempDay > 0)
                {
                    m_LabelLimit.text = string.Format(CTextHelp.GetInstance().GetText("Activity_Buying_LimitTime_DayAndHour"), nTempDay, nTempHour);
                    break;
                }

                // This is reached only when there are zero whole days left.
                if (nTempHour > 0)
                {
                    m_LabelLimit.text = string.Format(CTextHelp.GetInstance().GetText("Activity_Buying_LimitTime_Hour"), nTempHour);
                    break;
                }

                // Less than one hour, including zero or negative nTime, shows the ended text.
                m_LabelLimit.text = CTextHelp.GetInstance().GetText("OverEnd");
                break;
                #endregion

            case ItemTag.NEW:
                m_labelTag.gameObject.SetActive(true);
                m_labelTag.text = CTextHelp.GetInstance().GetText("good_tag_new", "");
                m_uiTag.gameObject.SetActive(true);
                m_uiTag.spriteName = CTextHelp.GetInstance().GetText("good_tag_new_bg", "");
                break;
            default:
                break;
        }
    }

    void OnConfirm()
    {
        if(m_CallBack!=null)
        {
            // Passes true with the original data array so the receiver knows which item was
            // confirmed.
            m_CallBack(true, m_data);
        }

        CMiscHelp.SetAvatarVisible(true);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Closes the panel without calling the callback.
    /// </summary>
    void OnClose()
    {
        CMiscHelp.SetAvatarVisible(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true only when the item texture is set. Otherwise it shows the wait texture, rotated
    /// by the current time, and returns false so that Update retries.
    /// </summary>
    private bool LoadItemIcon(int configID)
    {
        string path = CShopManager.GetIconPath(configID);
        UnityEngine.Object unityObj = IResourceManager.GetInstance().CreateResource(path, true);
        // Null means the resource is not available yet, not that loading failed for good.
        if (null == unityObj)
        {
            Texture2D waitTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != waitTexture)
            {
                m_icon.mainTexture = waitTexture;
                float fCurrTime = Time.timeSinceLevelLoad;
                // The angle falls from 360 to 0 over each second, which gives one turn per second.
                // For example, at 12.25 s the fraction is 0.25, so the angle is 360 - 90 = 270.
                fCurrTime = 360.0f - 360.0f * (fCurrTime - Mathf.Floor(fCurrTime));
                m_icon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, fCurrTime);

                m_icon.gameObject.SetActive(true);
            }
            return false;
        }

        Texture2D texture = (Texture2D)unityObj;
        m_icon.mainTexture = texture;
        // Clears the spinner rotation so the loaded icon is not left tilted.
        m_icon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

        m_icon.gameObject.SetActive(true);
        return true;
    }
}
