/*
 * Shows an activity reward block: gift slots found by path, plus a claim button. OnPageInit finds
 * the nodes. InitAward binds the award list, state and listener, shows one slot per available
 * award item, hides the rest, and sets the button through CActivityManager.SetButtonState. Icons
 * load as a second step: Update calls OnFreshIcon each frame until every visible slot has its
 * texture, showing a spinning wait image until then. Clicking a gift previews its item.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

using System.Collections.Generic;
public class uiActivityAward : MonoBehaviour
{
    public delegate void OnAcceptAward();

    // 子组件控制
    private Transform[] m_uiGifts;               // 奖励+奖励描述
    private GameObject m_uiButtonRoot;          // 按钮根节点
    private UILabel m_uiButtonDesc;             // 按钮文本描述
    private UISprite m_uiButtonState;           // 按钮状态图片
    private OnAcceptAward m_listener;           // 接受奖励的回调函数
    private CAwardList m_awardArr;      // 奖励池，直接配置时需要用到
    private enumAwardState m_acceptState;       // 接受状态
    /// <summary>
    /// Reset in Awake and in every InitAward, so icons reload after rebinding.
    /// </summary>
    private bool m_isIconReday;                 // 图片是否准备完毕

    public void OnPageInit(List<string> giftPath, List<string> otherPath)
    {
        // A null gift list leaves m_uiGifts null; InitAward and OnFreshIcon then skip the slots.
        // otherPath must hold the button root, label and state sprite paths, in that order.
        int count = giftPath != null ? giftPath.Count : 0;
        if (count > 0)
        {
            m_uiGifts = new Transform[count];
            for (int i = 0; i < count; ++i)
            {
                m_uiGifts[i] = transform.Find(giftPath[i]);
            }
        }

        m_uiButtonRoot = transform.Find(otherPath[0]).gameObject;
        m_uiButtonDesc = transform.Find(otherPath[1]).GetComponent<UILabel>();
        m_uiButtonState = transform.Find(otherPath[2]).GetComponent<UISprite>();
    }

    void Awake()
    {
        m_isIconReday = false;
    }

    void Start()
    {
    }
    void Update()
    {
        if (!m_isIconReday)
        {
            m_isIconReday = OnFreshIcon();
        }
    }
    // 接受奖励的响应
    public void OnClickAccept()
    {
        // The listener is called only in the EnableAccept state.
        if (enumAwardState.EnableAccept != m_acceptState)
        {
            return;
        }
        if (m_listener != null)
        {
            m_listener();
        }
    }
    // 间接配置：初始化信息 包括了奖励显示列表和领取按钮
    public void InitAward(enumAwardState acceptState, CAwardList awardArr, OnAcceptAward listener)
    {
        m_acceptState = acceptState;
        m_awardArr = awardArr;
        m_listener = listener;
        m_isIconReday = false;
        if (null != m_uiButtonRoot)
        {
            // Button root visibility is whatever SetButtonState returns.
            CMiscHelp.SetActive(m_uiButtonRoot, CActivityManager.GetInstance().SetButtonState(m_acceptState, m_uiButtonDesc, m_uiButtonState, m_uiButtonRoot.transform));
        }
        if (null != m_uiGifts)
        {
            for (int i = 0; i < m_uiGifts.Length; ++i)
            {
                // Slot i is shown only if the award list has an item at i. Its icon stays hidden
                // until OnFreshIcon loads it, and its label shows the amount.
                if (m_awardArr != null && i < m_awardArr.Count && null != m_awardArr.GetItemByIndex(i))
                {
                    m_uiGifts[i].gameObject.SetActive(true);
                    Transform iconTrans = m_uiGifts[i].FindChild("icon");
                    UITexture icon = null == iconTrans ? null : iconTrans.gameObject.GetComponent<UITexture>();
                    if (null != icon)
                    {
                        icon.gameObject.SetActive(false);
                    }
                    Transform labelTrans = m_uiGifts[i].FindChild("Label");
                    UILabel lable = null == labelTrans ? null : labelTrans.gameObject.GetComponent<UILabel>();
                    if (null != lable)
                    {
                        lable.text = m_awardArr.GetItemByIndex(i).Amount.ToString();
                    }
                }
                else
                {
                    m_uiGifts[i].gameObject.SetActive(false);
                }
            }
        }
    }

    // 图片资源的第二步加载
    public bool OnFreshIcon()
    {
        if (null == m_uiGifts)
        {
            // With no slots there is nothing to load, so true stops the retries.
            return true;
        }
        bool isOk = true;
        for (int iGift = 0; iGift < m_uiGifts.Length; ++iGift)
        {
            CAwardItem item = (m_awardArr != null && iGift < m_awardArr.Count) ? m_awardArr.GetItemByIndex(iGift) : null;
            // Only active slots with an item are checked, so hidden slots never hold up loading.
            if (m_awardArr != null && iGift < m_awardArr.Count && null != item  && m_uiGifts[iGift].gameObject.activeSelf)
            {
                Transform iconTrans = m_uiGifts[iGift].FindChild("icon");
                UITexture icon = null == iconTrans ? null : iconTrans.gameObject.GetComponent<UITexture>();
                if (null != icon)
                {
                    int shopID = item.ConfigId;
                    string strIconPath = CShopManager.GetIconPath(shopID);
                    Texture2D iconTexture = IResourceManager.GetInstance().CreateResource(strIconPath, false) as Texture2D;
                    // A null texture means the icon is not loaded yet. isOk becomes false and the
                    // slot is retried on the next frame.
                    if (null == iconTexture)
                    {
                        isOk = false;
                        Texture2D waitTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                        if (null != waitTexture)
                        {
                            icon.mainTexture = waitTexture;
                            // One full turn per second, counter-clockwise from 360. For example,
                            // t=2.25 s gives 360-90=270 degrees. Scale is set to the wait
                            // texture's pixel size.
                            float rot = Time.timeSinceLevelLoad;
                            rot = 360 - 360 * (rot - Mathf.Floor(rot));
                            icon.transform.localEulerAngles = new Vector3(0, 0, rot);
                            icon.transform.localScale = new Vector3(waitTexture.width, waitTexture.height, 1.0f);
                            icon.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        icon.mainTexture = iconTexture;
                        // The loaded icon takes the scale of the slot's "bg" child, and its
                        // rotation is reset.
                        icon.transform.localScale = m_uiGifts[iGift].FindChild("bg").localScale;
                        icon.transform.localEulerAngles = new Vector3(0, 0, 0);
                        icon.gameObject.SetActive(true);
                    }
                }
            }
        }
        return isOk;
    }

    public void OnClickItema(GameObject go)
    {
        int config = 0;
        // The slot is found from the parent's name: gift1..gift3 map to indices 0..2. Any other
        // name previews config 0.
        switch (go.transform.parent.name)
        {
            case "gift1":
                config = GetConfigID(0);
                break;
            case "gift2":
                config = GetConfigID(1);
                break;
            case "gift3":
                config = GetConfigID(2);
                break;
        }
        CShopManager.GetInstance().ItemPreview(config);
    }

    /// <summary>
    /// Returns 0 when the slot has no icon child; otherwise returns the award item's config ID.
    /// </summary>
    private int GetConfigID(int id)
    {
        CAwardItem item = m_awardArr.GetItemByIndex(id);
        Transform iconTrans = m_uiGifts[id].FindChild("icon");
        UITexture icon = null == iconTrans ? null : iconTrans.gameObject.GetComponent<UITexture>();
        if (null != icon)
        {
            return item.ConfigId;
        }
        return 0;
    }
}
