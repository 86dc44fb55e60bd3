/*
 * Fills a popup that describes one day's reward. A clothing item shows its shop name, fashion
 * value and validity, and any other item shows its local name and description. A footer then shows
 * either the claimed label, the days still to go, or a recharge prompt. SetDetail is called by the
 * page with a day index, and Update calls it again whenever the player's membership level changes.
 * Icons can load asynchronously with the config id as user data, and OnImageLoaded drops results
 * for items no longer shown; OnPageInit must run before Start or SetDetail.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;
using Object = UnityEngine.Object;

public class uiItemDetail : MonoBehaviour
{
    UITexture m_uiTexture;
    UILabel m_uiName;
    UILabel m_fashion;
    UILabel m_detail;

    GameObject m_drawFlag;
    GameObject m_fashionFlag;

    UILabel m_uiday;     //用于折扇坚持显示天数的标题
    GameObject[] m_uiBg;

    UISprite m_uiVip;

    /// <summary>
    /// -1 until the first SetDetail; compared with the user data of async icon loads.
    /// </summary>
    int m_configId = -1;
    /// <summary>
    /// Remembered so Update can rebuild the same day after a level change.
    /// </summary>
    int m_index = 0;
    /// <summary>
    /// Cached "mbship_lv" value that Update compares against each frame.
    /// </summary>
    int m_memberLevel;

    private bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_uiTexture = transform.Find("uiRootMin/GameObject/NR/icon").GetComponent<UITexture>();
            m_uiName = transform.Find("uiRootMin/GameObject/NR/NR/title/BT").GetComponent<UILabel>();
            m_fashion = transform.Find("uiRootMin/GameObject/NR/NR/title/2").GetComponent<UILabel>();
            m_detail = transform.Find("uiRootMin/GameObject/NR/NR/NR/appendMsg").GetComponent<UILabel>();

            m_drawFlag = transform.Find("uiRootMin/GameObject/NR/NR/LQ").gameObject;
            m_fashionFlag = transform.Find("uiRootMin/GameObject/NR/NR/title/fashionicon").gameObject;

            m_uiday = transform.Find("uiRootMin/GameObject/NR/NR/xt").GetComponent<UILabel>();
            m_uiBg = new GameObject[2];
            m_uiBg[0] = transform.Find("uiRootMin/GameObject/BG").gameObject;
            m_uiBg[1] = transform.Find("uiRootMin/GameObject/BG1").gameObject;
            m_uiVip = transform.Find("uiRootMin/GameObject/BG1/v8").GetComponent<UISprite>();
            m_memberLevel = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
        }
    }

    void Start()
    {
        m_drawFlag.GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("PropName_NR_LQ");
    }

    void Update()
    {
        // A change, for example after recharging from this popup, redraws the current day so the
        // recharge prompt can disappear.
        int meberLevel = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
        if (m_memberLevel != meberLevel)
        {
            m_memberLevel = meberLevel;
            SetDetail(m_index);
        }
    }

    void OnClose()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 充值
    /// </summary>
    void OnRecharge()
    {
        // Closes first, then sends the UI camera "OnClkMember" under simplified Chinese and
        // "ShowRechargeWnd" otherwise, tolerating a missing receiver.
        OnClose();

        Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != camera)
        {
            if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
            {
                camera.gameObject.SendMessage("OnClkMember", CRechargeManager.enumRequestFrom.Other, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                camera.gameObject.SendMessage("ShowRechargeWnd", CRechargeManager.enumRequestFrom.Other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>
    /// 设置详细信息
    /// </summary>
    /// <param name="index"></param>
    public void SetDetail(int index)
    {
        // Stored before the null checks so a later Update redraws this index even if the activity
        // was not ready yet.
        m_index = index;
        CSignInNewActivity activityInfo = CActivityManager.CurrentActivityDetail as CSignInNewActivity;
        if (activityInfo == null) return;
        CSignInNewActivity.DayData dayData = activityInfo.GetSignInData(index);
        if (null != dayData)
        {
            m_configId = dayData.nItemID;
            if (CShopManager.IsClothing(m_configId))
            {
                m_uiName.text = CShopConfig.GetInstance().GetName(dayData.nItemID);
                m_fashion.text = dayData.nFashion.ToString();
                m_fashionFlag.SetActive(true);
                // 999 has its own text; any other value fills the "valid_day" template with the
                // number of days.
                if (dayData.nValid == 999)
                {
                    m_detail.text = CTextHelp.GetInstance().GetText("valid_day_999");
                }
                else
                {
                    m_detail.text = string.Format(CTextHelp.GetInstance().GetText("valid_day"), dayData.nValid);
                }

            }
            else
            {
                // Cleared first, so an item with no local property shows an empty description
                // while the name keeps its previous text.
                m_detail.text = "";

                CDataProperty data = CPropManager.GetLocalProperty(m_configId);
                if (data != null)
                {
                    m_detail.text = data.GetWideStr("desc", " ");
                    m_uiName.text = data.GetWideStr("name", " ");
                }
                m_fashion.text = "";
                m_fashionFlag.SetActive(false);
            }

            string szIconPath = CShopManager.GetIconPath(m_configId);
            // A non-null result is used at once; otherwise the texture is hidden until
            // OnImageLoaded delivers it, tagged with m_configId.
            Object obj = IResourceManager.GetInstance().CreateResource(szIconPath,true,OnImageLoaded,m_configId);
            if (null != obj)
            {
                m_uiTexture.mainTexture = (Texture2D)obj;
                m_uiTexture.gameObject.SetActive(true);
            }
            else
            {
                m_uiTexture.gameObject.SetActive(false);
            }
            int day = m_index + 1;    //SignIn数据中数组从0开始数天数从1开始

            // Days up to nSignInDay count as reached; with nSignInDay = 5, indices 0 to 4 take
            // this branch.
            if (activityInfo.nSignInDay >= day)
            {
                int memberLevel = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
                if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                {
                    // The recharge prompt shows only on today's cell (index nSignInDay-1), only
                    // before signing in, and only when the reward needs a membership level above
                    // the player's; it swaps to the second background with a level-1 member badge.
                    if (!activityInfo.bIsSignIn && ((activityInfo.nSignInDay - 1) == m_index) && dayData.nMemberLevel > 0 &&
                        memberLevel < dayData.nMemberLevel)
                    {
                        m_uiday.text = CTextHelp.GetInstance().GetText("signin_Recharge_tip");
                        m_drawFlag.SetActive(false);
                        m_uiday.gameObject.SetActive(true);
                        m_uiBg[0].SetActive(false);
                        m_uiBg[1].SetActive(true);

                        CVipManager.SetMemberLevel(m_uiVip, 1);
                    }
                    else
                    {
                        m_uiday.gameObject.SetActive(false);
                        m_drawFlag.SetActive(true);
                        m_uiBg[0].SetActive(true);
                        m_uiBg[1].SetActive(false);
                    }
                }
                else
                {
                    // Outside simplified Chinese the prompt depends on having no "Vip" level at
                    // all, not on the day's required level.
                    int vipLevel = IHelp.GetMainRole().GetNetProperty().GetInt("Vip", 0);
                    if (!activityInfo.bIsSignIn && ((activityInfo.nSignInDay - 1) == m_index) && vipLevel <= 0)
                    {
                        m_uiday.text = CTextHelp.GetInstance().GetText("signin_Recharge_tip");
                        m_drawFlag.SetActive(false);
                        m_uiday.gameObject.SetActive(true);
                        m_uiBg[0].SetActive(false);
                        m_uiBg[1].SetActive(true);

                        CVipManager.SetVipLevel(m_uiVip, 1);
                    }
                    else
                    {
                        m_uiday.gameObject.SetActive(false);
                        m_drawFlag.SetActive(true);
                        m_uiBg[0].SetActive(true);
                        m_uiBg[1].SetActive(false);
                    }
                }
            }
            else
            {
                string tmpStr = CTextHelp.GetInstance().GetText("signin_Surplus_day");
                // Days still to wait: with nSignInDay = 5, index 7 shows 7-5+1 = 3.
                m_uiday.text = string.Format(tmpStr,(m_index - activityInfo.nSignInDay + 1));
                m_uiday.gameObject.SetActive(true);
                m_drawFlag.SetActive(false);
                m_uiBg[0].SetActive(true);
                m_uiBg[1].SetActive(false);
            }
        }
    }

    public void OnImageLoaded(string resName, Object obj,int userData)
    {
        // A load started for an earlier item no longer matches m_configId and is dropped.
        if (userData != m_configId)
        {
            return;
        }

        if (null != obj)
        {
            m_uiTexture.mainTexture = (Texture2D)obj;
            m_uiTexture.gameObject.SetActive(true);
        }
    }
}
