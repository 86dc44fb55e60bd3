/*
 * Shows one award item. SetData fills in the name and validity text and hides the cell when the
 * data is null. Update keeps calling SetTextureIcon until it reports success, using the icon scale
 * captured in OnPageInit.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;


public class uiFstRechargeAwardCell : MonoBehaviour
{
    public void OnPageInit()
    {
        m_resIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "icon");
        m_resName = CMiscHelp.GetChildComponent<UILabel>(transform, "Label");
        m_resValidation = CMiscHelp.GetChildComponent<UILabel>(transform, "time");
        // This scale is passed to every icon load, so it must be captured before any SetData call.
        m_orignalSize = m_resIcon.transform.localScale;
    }

    public void OnPageShow()
    {
    }

    void Update()
    {
        if (m_isIconReady) return;
        // When there is no data, an empty path is passed; the flag stays false until a load
        // succeeds.
        m_isIconReady = CMiscHelp.SetTextureIcon(m_resIcon, m_Data != null ? CShopManager.GetIconPath(m_Data.ConfigId) : "", m_orignalSize);
    }

    public void SetData(CAwardItem info)
    {
        m_Data = info;
        if (info == null)
        {
            CMiscHelp.SetActive(transform, false);
            return;
        }
        CMiscHelp.SetActive(transform, true);
        bool clothing = CShopManager.IsClothing(m_Data.ConfigId);
        // Resetting the flag makes Update load the icon for the new item.
        m_isIconReady = false;
        if (null != m_resName)
        {
            // Clothing names come from the shop config, and other item names come from the prop
            // manager.
            m_resName.text = clothing ? CShopConfig.GetInstance().GetName(m_Data.ConfigId) : CPropManager.GetName(m_Data.ConfigId);
        }
        if (null != m_resValidation)
        {            
            // A validity below 999 uses the "valid_day" format with the number; 999 or more uses
            // the "valid_day_999" text.
            m_resValidation.text = string.Format(CTextHelp.GetInstance().GetText(m_Data.Valid < 999 ? "valid_day" : "valid_day_999"), m_Data.Valid);
        }
    }

    private void OnClickItem()
    {

        if (m_Data == null)
            return;
        CShopManager.GetInstance().ItemPreview(m_Data.ConfigId);
    }

    private UITexture m_resIcon;
    private UILabel m_resName;
    private UILabel m_resValidation;
    private CAwardItem m_Data = null;
    private bool m_isIconReady = false;
    private Vector3 m_orignalSize;
}
