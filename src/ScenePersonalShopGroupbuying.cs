/*
 * A Unity panel that shows one group-buying offer and is driven by polling the shop manager.
 * OnPageInit must run before OpenWnd, because OpenWnd writes to the widget fields it caches.
 * OpenWnd shows the panel, hides the avatar and blanks every label and the progress bar. Each
 * frame, Update consumes the manager's changed flag and fills the price, remaining count, time,
 * discount tiers and progress from the group-buying data. Until the item icon loads, Update
 * retries it every frame. OnConfirm and OnClose both hide the panel and restore the avatar, and
 * only OnConfirm passes the stored data to the callback.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using System;
/// <summary>
/// 个人场景团购UI（商城替代团购）
/// </summary>
public class ScenePersonalShopGroupbuying : MonoBehaviour
{
    /// <summary>
    /// Sizes m_peopleList. The widget arrays are built with a literal 6, and discount parsing only
    /// runs when the entry count equals those arrays' length.
    /// </summary>
    const int PEOPLE_NUM = 6;
    private UITexture m_uiTextrue;
    private UILabel m_labelPrice;
    private UILabel m_labelLeftNum;
    private UILabel m_labelTime;
    private UnityEngine.Transform m_uiCurProgress;
    private UnityEngine.GameObject[] m_uiProgressNode;
    private UILabel[] m_uipeopleNode;
    private UILabel[] m_uidiscountNode;
    private UISprite m_uiCashType;
    /// <summary>
    /// Set once the real icon texture is applied; OpenWnd clears it so Update starts retrying the
    /// icon again.
    /// </summary>
    private bool m_bLoad = false;
    /// <summary>
    /// Stays -1 until Update reads a config id from the data, so the icon lookup is first attempted
    /// with -1.
    /// </summary>
    private int m_nConfigid;
    private ScenePersonalWndShop.OnClickMsgCallBack m_CallBack = null;
    //传入的参数
    private ZaldaDor.CDataArray m_data;
    private bool isPageInit = false;
    /// <summary>
    /// Tier thresholds parsed from discount_info; they stay zero until a six-entry string has been
    /// parsed, and UpdateOnlineProgress reads them.
    /// </summary>
    private int[] m_peopleList = new int[PEOPLE_NUM];

    public void OnPageInit()
    {
        // Makes repeat calls harmless, so the child paths are looked up only once.
        if (isPageInit) return;
        isPageInit = true;
        m_uiTextrue = transform.Find("uiRootMin/Infor/icon").GetComponent<UITexture>();
        m_labelPrice = transform.Find("uiRootMin/Infor/LabelCurPrice").GetComponent<UILabel>();
        m_labelLeftNum = transform.Find("uiRootMin/Infor/Label1").GetComponent<UILabel>();
        m_labelTime = transform.Find("uiRootMin/Infor/LabelTime").GetComponent<UILabel>();
        m_uiCurProgress = transform.Find("uiRootMin/schedule/ligntPanel/bar_L");
        m_uiProgressNode = new GameObject[6];
        m_uiProgressNode[0] = transform.Find("uiRootMin/schedule/ligntPanel/node01").gameObject;
        m_uiProgressNode[1] = transform.Find("uiRootMin/schedule/ligntPanel/node02").gameObject;
        m_uiProgressNode[2] = transform.Find("uiRootMin/schedule/ligntPanel/node03").gameObject;
        m_uiProgressNode[3] = transform.Find("uiRootMin/schedule/ligntPanel/node04").gameObject;
        m_uiProgressNode[4] = transform.Find("uiRootMin/schedule/ligntPanel/node05").gameObject;
        m_uiProgressNode[5] = transform.Find("uiRootMin/schedule/ligntPanel/node06").gameObject;
        m_uipeopleNode = new UILabel[6];
        m_uipeopleNode[0] = transform.Find("uiRootMin/schedule/peoplePanel/Label").GetComponent<UILabel>();
        m_uipeopleNode[1] = transform.Find("uiRootMin/schedule/peoplePanel/Label10").GetComponent<UILabel>();
        m_uipeopleNode[2] = transform.Find("uiRootMin/schedule/peoplePanel/Label30").GetComponent<UILabel>();
        m_uipeopleNode[3] = transform.Find("uiRootMin/schedule/peoplePanel/Label50").GetComponent<UILabel>();
        m_uipeopleNode[4] = transform.Find("uiRootMin/schedule/peoplePanel/Label70").GetComponent<UILabel>();
        m_uipeopleNode[5] = transform.Find("uiRootMin/schedule/peoplePanel/Label100").GetComponent<UILabel>();
        m_uidiscountNode = new UILabel[6];
        m_uidiscountNode[0] = transform.Find("uiRootMin/schedule/zhekouPanel/Label").GetComponent<UILabel>();
        m_uidiscountNode[1] = transform.Find("uiRootMin/schedule/zhekouPanel/Label9").GetComponent<UILabel>();
        m_uidiscountNode[2] = transform.Find("uiRootMin/schedule/zhekouPanel/Label85").GetComponent<UILabel>();
        m_uidiscountNode[3] = transform.Find("uiRootMin/schedule/zhekouPanel/Label8").GetComponent<UILabel>();
        m_uidiscountNode[4] = transform.Find("uiRootMin/schedule/zhekouPanel/Label75").GetComponent<UILabel>();
        m_uidiscountNode[5] = transform.Find("uiRootMin/schedule/zhekouPanel/Label7").GetComponent<UILabel>();
        m_uiCashType = transform.Find("uiRootMin/Infor/goldIcon").GetComponent<UISprite>();
    }
	
    // Use this for initialization
    void Start ()
    {
        m_nConfigid = -1;
    }
	
    // Update is called once per frame
    void Update ()
    {
        if (CShopManager.GetInstance().IsGroupBuyingChanged)
        {
            // The flag is cleared before the null check, so a null result is not retried until the
            // manager raises the flag again.
            CShopManager.GetInstance().IsGroupBuyingChanged = false;
            CShopGroupBuyingData data = CShopManager.GetInstance().GetGroupBuyingData();
            if (null == data)
                return;

            // 物品ID
            m_nConfigid = data.nConfigid;
            // 价格
            if (data.CurPrice == 0)
            {
                m_labelPrice.text = string.Format(CTextHelp.GetInstance().GetText("GroupBuyingDiamond"), data.CurPriceGem, data.OriginPriceGem);
                m_uiCashType.spriteName = "icon_diamond";
            }
            else
            {
                m_labelPrice.text = string.Format(CTextHelp.GetInstance().GetText("GroupBuyingGold"), data.CurPrice, data.OriginPriceGold);
                m_uiCashType.spriteName = "goldIcon";
            }
            // 剩余份数
            m_labelLeftNum.text = string.Format(CTextHelp.GetInstance().GetText("GroupBuyingNum"), data.nLeftNum, data.joinNum);
            // 剩余时间
            int leftDay = data.nLeftTime / (24 * 3600);
            // These are total hours, not the remainder after days, but they are shown only when
            // leftDay is 0, so the value is under 24. For example, 90000 s shows 1 day, 7200 s
            // shows 2 hours, and 3599 s shows the end text.
            int leftHour = data.nLeftTime / 3600;
            if (leftDay > 0)
            {
                m_labelTime.text = string.Format(CTextHelp.GetInstance().GetText("RightTime1"), leftDay);
            }
            else if (leftHour > 0)
            {
                m_labelTime.text = string.Format(CTextHelp.GetInstance().GetText("OverHour"), leftHour);
            }
            else
            {
                m_labelTime.text = CTextHelp.GetInstance().GetText("OverEnd");
            }
            // 折扣
            string[] list = data.discount_info.Split(new char[] { ';' });
            if (null != list && list.Length == m_uipeopleNode.Length)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    string[] item = list[i].Split(new char[] { '-' });
                    // An entry without exactly one '-' is skipped; non-numeric parts make
                    // int.Parse throw.
                    if (null != item && item.Length == 2)
                    {
                        m_uipeopleNode[i].text = string.Format(CTextHelp.GetInstance().GetText("PeopleNum"), item[0]);
                        m_uidiscountNode[i].text = string.Format(CTextHelp.GetInstance().GetText("Discount"), (int.Parse(item[1]) / 10f));
                        m_peopleList[i] = int.Parse(item[0]);
                    }
                }
            }
            // 进度
            UpdateOnlineProgress(data.joinNum);
        }

        if (!m_bLoad)
        {
            // Retried every frame until LoadItemIcon reports success.
            m_bLoad = LoadItemIcon(m_nConfigid);
        }
    }

    /// <summary>
    /// Opens the window.
    /// </summary>
    /// <param name="userData">User data.</param>
    /// <param name="callBack">Call back.</param>
    public void OpenWnd(ZaldaDor.CDataArray userData, ScenePersonalWndShop.OnClickMsgCallBack callBack)
    {
        //隐藏角色
        CMiscHelp.SetAvatarVisible(false);

        gameObject.SetActive(true);
        m_data = userData;
        m_CallBack = callBack;
        m_nConfigid = -1;
        m_labelPrice.text = "";
        m_labelLeftNum.text = "";
        m_labelTime.text = "";
        // An x scale of 0.001 draws the bar as empty; y stays fixed at 21.
        m_uiCurProgress.localScale = new Vector3(0.001f, 21f, 1f);
        m_bLoad = false;
        for (int i = 0; i < m_uiProgressNode.Length; i++)
        {
            m_uiProgressNode[i].SetActive(false);
            m_uipeopleNode[i].text = "";
            m_uidiscountNode[i].text = "";
        }
    }

    /// 确定购买团购
    private void OnConfirm()
    {
        // 点击确认购买
        if (m_CallBack != null)
        {
            // The callback receives true and the array that was passed to OpenWnd.
            m_CallBack(true, m_data);
        }

        //显示角色
        CMiscHelp.SetAvatarVisible(true);
        gameObject.SetActive(false);
    }

    /// 关闭团购界面
    private void OnClose()
    {
        //显示角色
        CMiscHelp.SetAvatarVisible(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false while the icon resource cannot be created, so Update calls it again next
    /// frame; returns true once the icon is shown unrotated. If the wait texture is also missing,
    /// the icon widget is left unchanged.
    /// </summary>
    private bool LoadItemIcon(int configID)
    {
        string icon = CShopManager.GetIconPath(configID);
        UnityEngine.Object pObj = IResourceManager.GetInstance().CreateResource(icon, true);

        if (null == pObj)
        {
            Texture2D pTextureTemplet = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != pTextureTemplet)
            {
                m_uiTextrue.mainTexture = pTextureTemplet;
                float changeangle = Time.timeSinceLevelLoad;
                // Spins the wait texture one turn per second: at 2.25 s the fraction is 0.25,
                // giving 270 degrees.
                changeangle = 360.0f - 360.0f * (changeangle - Mathf.Floor(changeangle));
                m_uiTextrue.transform.localEulerAngles = new Vector3(0, 0, changeangle);
                m_uiTextrue.gameObject.SetActive(true);
            }

            return false;
        }

        // 更换显示图标
        Texture2D texture = (Texture2D)pObj;
        m_uiTextrue.mainTexture = texture;
        m_uiTextrue.transform.localEulerAngles = new Vector3(0, 0, 0);
        m_uiTextrue.gameObject.SetActive(true);
        return true;
    }

    /// <summary>
    /// Lights every reached tier node (nodes are switched off only in OpenWnd) and scales the bar.
    /// Each of the five gaps between thresholds is 0.2 of the 420-unit full width.
    /// </summary>
    private void UpdateOnlineProgress(long onlineNum)
    {
        // 计算所在阶段
        int index = 0;
        for (int i = 0; i < m_peopleList.Length; i++)
        {
            if (onlineNum >= m_peopleList[i])
            {
                // The loop has no break, so index ends at the last tier whose threshold is
                // reached.
                index = i;
                m_uiProgressNode[i].SetActive(true);
            }
        }
        // 计算增幅
        float currentScale = index / 5f;
        if (currentScale <= 0)
        {
            // With thresholds 0,10,30,50,70,100 and 5 joined, index 0 gives 5*0.2/10 = 0.1. A
            // count below the first threshold yields a negative value that is clamped further
            // down.
            currentScale = currentScale + (onlineNum - m_peopleList[index]) * 0.2f / (m_peopleList[index + 1] - m_peopleList[index]);
        }
        else if (currentScale >= 1)
        {
            // Index 5, the last tier, fills the whole bar and avoids reading past the array.
            currentScale = 1f;
        }
        else
        {
            // Example: 40 joined reaches index 3, so 0.6 + (40-30)*0.2/(50-30) = 0.7, which gives
            // an x scale of 294.
            currentScale = currentScale + (onlineNum - m_peopleList[index]) * 0.2f / (m_peopleList[index + 1] - m_peopleList[index]);
        }


        if (currentScale <= 0)
        {
            currentScale = 0.001f;
        }
        // 设置X scale
        Vector3 scale = m_uiCurProgress.localScale;
        // Zero participants always shows an empty bar, whatever the scale computed above.
        if ( onlineNum == 0)
        {
            scale.x = 0.001f;
        }
        else
        {
            scale.x = 420 * currentScale;
        }
        m_uiCurProgress.localScale = scale;
    }
}
