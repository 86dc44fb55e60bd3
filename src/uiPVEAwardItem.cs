/*
 * Shows one award slot, made of a frame, an amount label and an icon, which SetData fills and
 * Reset hides. The icon texture is applied lazily: SetData clears m_isIconReady and Update retries
 * CMiscHelp.SetTextureIcon each frame until it reports success. OnPageInit must run first to find
 * the three child widgets.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiPVEAwardItem : MonoBehaviour 
{
    private UISprite m_uiFrame;
    private UILabel  m_uiAmount;
    private UITexture m_uiIcon;

    /// <summary>
    /// While false, Update keeps retrying the icon load; Reset and a null SetData set it to true so
    /// an empty slot stops trying.
    /// </summary>
    private bool m_isIconReady = false;

    //加载数据
    private int m_configId = 0;
    private int m_count = 0;
    private string m_iconPath = string.Empty;

    private Vector3 m_iconScale;

    private bool isPageInit = false;
    public void OnPageInit()
    {
        if( false == isPageInit)
        {
            isPageInit = true;

            m_uiFrame = transform.Find("rewardbg1").GetComponent<UISprite>(); //物品n底图
            m_uiAmount = transform.Find("amount1").GetComponent<UILabel>(); //物品n数量
            m_uiIcon = transform.Find("pic1").GetComponent<UITexture>(); //物品n图标
        }
    }
	// Update is called once per frame

    void Update()
    {
        if (!m_isIconReady)
        {
            m_isIconReady = CMiscHelp.SetTextureIcon(m_uiIcon, m_iconPath, m_iconScale);
        }
    }

    public void SetData(CAwardItem awardItem)
    {
        if (null == awardItem)
        {
            m_uiAmount.gameObject.SetActive(false);
            m_uiIcon.gameObject.SetActive(false);
            m_uiFrame.gameObject.SetActive(false);

            m_isIconReady = true;

            return;
        }

        m_isIconReady = false;

        m_count = awardItem.Amount;
        m_configId = awardItem.ConfigId;
        // The icon's current scale is captured before loading and passed to every retry in Update.
        m_iconScale = m_uiIcon.transform.localScale;
        m_iconPath = CShopManager.GetIconPath(m_configId);

        m_uiAmount.text = m_count.ToString();

        m_uiIcon.gameObject.SetActive(true);
        m_uiAmount.gameObject.SetActive(true);
        m_uiFrame.gameObject.SetActive(true);

    }

    public void Reset()
    {
        m_isIconReady = true;
        m_uiAmount.gameObject.SetActive(false);
        m_uiIcon.gameObject.SetActive(false);
        m_uiFrame.gameObject.SetActive(false);
    }
}
