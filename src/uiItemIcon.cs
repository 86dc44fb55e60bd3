/*
 * Shows a reusable item icon with optional amount and description labels. OnPageInit finds the
 * child widgets. Init stores the config ID, sets up the labels, and makes a first attempt to load
 * the icon at its current scale. Update retries the icon each frame until SetTextureIcon reports
 * success, and a click previews the item.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiItemIcon : MonoBehaviour
{
    private UITexture m_uiIcon;
    private UILabel m_uiDesc;
    private UILabel m_uiAmount;
    private bool m_isIconReady;
    private int m_configId;
    private Vector3 m_iconScale;

    public void OnPageInit()
    {
        m_uiIcon = transform.Find("icon").GetComponent<UITexture>();
        m_uiDesc = transform.Find("desc").GetComponent<UILabel>();
        m_uiAmount = transform.Find("amount").GetComponent<UILabel>();
    }

    void Update()
    {
        if (null != m_uiIcon && !m_isIconReady)
        {
            m_isIconReady = CMiscHelp.SetTextureIcon(m_uiIcon, CShopManager.GetIconPath(m_configId), m_iconScale);
        }
    }

    public void Init(int configId)
    {
        // Passing -1 and null hides both the amount label and the description label.
        Init(configId, -1, null);
    }

    public void Init(int configId, int amount, string desc)
    {
        m_configId = configId;
        if (null != m_uiAmount)
        {
            // Negative amounts hide the label, so 0 is still shown.
            if (amount < 0)
            {
                m_uiAmount.gameObject.SetActive(false);
            }
            else
            {
                m_uiAmount.gameObject.SetActive(true);
                m_uiAmount.text = amount.ToString();
            }
        }
        if (null != m_uiDesc)
        {
            if (!string.IsNullOrEmpty(desc))
            {
                m_uiDesc.gameObject.SetActive(true);
                m_uiDesc.text = desc;
            }
            else
            {
                m_uiDesc.gameObject.SetActive(false);
            }
        }
        if (null != m_uiIcon)
        {
            // The scale is captured at this point so that every later retry in Update uses the
            // same size.
            m_iconScale = m_uiIcon.transform.localScale;
            m_isIconReady = CMiscHelp.SetTextureIcon(m_uiIcon, CShopManager.GetIconPath(m_configId), m_iconScale);
        }
    }

    private void OnClickItem()
    {

        CShopManager.GetInstance().ItemPreview(m_configId);
    }
}
