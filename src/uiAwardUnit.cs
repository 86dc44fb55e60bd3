/*
 * Shows one award item: its icon, name, amount, how long it stays valid, and a fashion-star value
 * for clothing. SetData fills the labels or hides the unit when the data is null. Update loads the
 * icon until the load succeeds, and a click opens the item preview.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiAwardUnit : MonoBehaviour {
    public UITexture m_resIcon;
    public UILabel m_resName;
    public UILabel m_resCount;
    /// <summary>
    /// Found by name in OnPageInit. If OnPageInit has not run, it stays null and the validity text
    /// is skipped.
    /// </summary>
    private UILabel m_resValidation;
    public GameObject m_resFashionStar;
    public UILabel m_resFashionValue;

    private CAwardItem m_Data;

    private bool m_isIconReady;

    private Vector3 m_orignalSize;

    public void OnPageInit()
    {
        m_resValidation = CMiscHelp.GetChildComponent<UILabel>(transform, "time");
    }
    /// <summary>
    /// Clothing takes its name from the shop config, and other items take theirs from the prop
    /// manager. The validity text switches to its second key once Valid reaches 999.
    /// </summary>
    public void SetData(CAwardItem info)
    {
        m_Data = info;

        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        bool bFashion = CShopManager.IsClothing(m_Data.ConfigId);
        m_isIconReady = false;
        if (null != m_resName)
        {
            m_resName.text = bFashion ? CShopConfig.GetInstance().GetName(m_Data.ConfigId) : CPropManager.GetName(m_Data.ConfigId);
        }
        if (null != m_resCount)
        {
            m_resCount.text = "" + m_Data.Amount;
        }
        if (null != m_resValidation)
        {
            m_resValidation.text = string.Format(CTextHelp.GetInstance().GetText((m_Data.Valid < 999) ? "valid_day" : "valid_day_999"), m_Data.Valid);
        }
        // The star and its value are shown only when both widgets exist and the item is clothing,
        // and the method returns early in that case. Every other path hides both.
        if (null != m_resFashionStar && null != m_resFashionValue)
        {
            if (bFashion)
            {
                CMiscHelp.SetActive(m_resFashionStar, true);
                CMiscHelp.SetActive(m_resFashionValue, true);
                m_resFashionValue.text = CShopConfig.GetInstance().GetFashionStarValue(m_Data.ConfigId).ToString();
                return;
            }
        }
        CMiscHelp.SetActive(m_resFashionStar, false);
        CMiscHelp.SetActive(m_resFashionValue, false);
    }

    /// <summary>
    /// Records the icon's prefab scale before any Update can load an icon.
    /// </summary>
    void Awake()
    {
        m_orignalSize = m_resIcon.transform.localScale;
    }

    void Update()
    {
        if (m_isIconReady)
        {
            return;
        }
        m_isIconReady = CMiscHelp.SetTextureIcon(m_resIcon, m_Data != null ? CShopManager.GetIconPath(m_Data.ConfigId) : "", m_orignalSize);
    }

    void OnClickItem()
    {
        if (m_Data == null)
        {
            return;
        }

        CShopManager.GetInstance().ItemPreview(m_Data.ConfigId);
    }
}
