/*
 * Shows one award row (icon, amount, optional description) with a claim button whose look follows
 * enumAwardState. OnPageInit must run before Init, because Init writes to the components it finds.
 * Icon loading is retried in Update every frame until SetTextureIcon reports success. A click
 * calls the stored callback with its data, then a shared isOnClick flag on OnLineAwardController
 * blocks claims from every row until a 1.5-second timer clears it.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiAcceptAward : MonoBehaviour
{
    public delegate void OnAccept(int data);

    // 静态数据
    private UISprite m_uiBackground;            // 背景图片
    private UILabel m_uiDesc;                   // 文字描述
    private UILabel m_uiAmount;                 // 数量
    private UITexture m_uiIcon;                  // 图标
    // 可响应元素
    private Transform m_uiBtnSpt;               // 按钮
    private Transform m_uiHasGetSpt;               // 已领取标识
    private Transform m_UiDisAward;
    private BoxCollider m_uiBtnBox;             // 按钮碰撞体
    private bool m_isInCD;                      //是否在CD期间
    // 模式数据：间接配置
    private bool m_isIconReady;                 // 图标资源是否就绪
    private int m_awardItemConfigId;            // 奖励物品
    private int m_callbackData;                 // 回调数据
    private OnAccept m_callback;                // 点击接受后的触发事件
    /// <summary>
    /// Scale captured at init and passed to every SetTextureIcon call.
    /// </summary>
    private Vector3 m_iconOrignalSize;          // 图标原始尺寸

    /* 约定接口 */
    public void OnPageInit()
    {
        m_uiBackground = transform.Find("bar").GetComponent<UISprite>();
        m_uiDesc = transform.Find("Label").GetComponent<UILabel>();
        m_uiAmount = transform.Find("other/num").GetComponent<UILabel>();
        m_uiIcon = transform.Find("other/pic").GetComponent<UITexture>();
        m_uiBtnSpt = transform.Find("btn/root/btn");
        m_uiHasGetSpt = transform.Find("btn/root/ylq");
        m_UiDisAward = transform.Find("btn/root/btnDis");
        m_uiBtnBox = transform.Find("btn").GetComponent<BoxCollider>();
        m_iconOrignalSize = m_uiIcon.transform.localScale;
        // Clears the shared click flag when a row initializes.
        OnResetCD();
    }


    /* 约定接口 */
    void Update()
    {
        if (!m_isIconReady)
        {
            m_isIconReady = CMiscHelp.SetTextureIcon(m_uiIcon, CShopManager.GetIconPath(m_awardItemConfigId), m_iconOrignalSize);
        }
    }
    // 自定义接口：直接配置
    public void Init(enumAwardState state, int awardItemConfigId, int awardItemAmount, OnAccept callback, int callbackData)
    {
        // Only EnableAccept gets the highlighted sprite and full alpha.
        bool enabled = enumAwardState.EnableAccept == state;
        m_uiBackground.spriteName = enabled ? "klightcon" : "kcon";
        m_uiBackground.alpha = enabled ? 1.0f : 0.549019623f;
        m_awardItemConfigId = awardItemConfigId;
        m_isIconReady = CMiscHelp.SetTextureIcon(m_uiIcon, CShopManager.GetIconPath(m_awardItemConfigId), m_iconOrignalSize);
        m_uiAmount.text = awardItemAmount.ToString();
        // EnableAccept shows the button and enables its collider. Accepted shows the received
        // marker. DisableAccept and any other state show the disabled button. The default branch
        // leaves the collider's enabled state as it was.
        switch (state)
        {
            case enumAwardState.EnableAccept:
                m_uiBtnSpt.gameObject.SetActive(true);
                m_uiHasGetSpt.gameObject.SetActive(false);
                m_UiDisAward.gameObject.SetActive(false);
                m_uiBtnBox.enabled = true;
                break;
            case enumAwardState.Accepted:
                m_uiBtnSpt.gameObject.SetActive(false);
                m_uiHasGetSpt.gameObject.SetActive(true);
                m_UiDisAward.gameObject.SetActive(false);
                m_uiBtnBox.enabled = false;
                break;
            case enumAwardState.DisableAccept:
                m_uiBtnSpt.gameObject.SetActive(false);
                m_uiHasGetSpt.gameObject.SetActive(false);
                m_UiDisAward.gameObject.SetActive(true);
                m_uiBtnBox.enabled = false;
                break;
            default:
                m_uiBtnSpt.gameObject.SetActive(false);
                m_uiHasGetSpt.gameObject.SetActive(false);
                m_UiDisAward.gameObject.SetActive(true);
                break;
        }
        m_callback = callback;
        m_callbackData = callbackData;
    }
    // 自定义接口：间接配置
    public void Init(enumAwardState state, string awardItemDesc, int awardItemConfigId, int awardItemAmount, OnAccept callback, int callbackData)
    {
        // Sets the description, then runs the same setup as the shorter overload.
        m_uiDesc.text = awardItemDesc;
        Init(state, awardItemConfigId, awardItemAmount, callback, callbackData);
    }

    /* 回调响应 */
    // 接受前触发的回调
    void OnClkAccept()
    {
        // The flag is shared, so while it is set any row shows a hint instead of claiming.
        if (OnLineAwardController.GetInstance().isOnClick)
        {
            CMiscHelp.ShowMessageHint("click_too_fast_to_response", false);
            return;
        }
        if (null != m_callback)
        {
            m_callback(m_callbackData);
            // The flag is set only after a callback actually ran; the timer calls OnResetCD after
            // 1.5 seconds.
            CTimerManager.GetInstance().CreateTimer(1.5f, new TimerCallbackProc(OnResetCD), 1);
            OnLineAwardController.GetInstance().isOnClick = true;
        }
    }
    //开关＋计时器配合防止刷礼包
    void OnResetCD()
    {
        OnLineAwardController.GetInstance().isOnClick = false;
    }

    void OnClickItem()
    {
        // Item preview uses the config ID stored by Init.
        CShopManager.GetInstance().ItemPreview(m_awardItemConfigId);
    }

}
