/*
 * Displays one package item as an icon and a count. SetItemData fetches the item at an index from
 * GiftPreviewManager's current package list and hides the cell when there is none. Because an icon
 * load may not finish on the first try, Update keeps calling SetTextureIcon until it reports
 * success, using the icon scale saved in OnPageInit.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiGiftPreviewItemCell : MonoBehaviour
{
    private UITexture m_texture;
    private bool m_textureDone = false;
    private Vector3 m_org_TextureScale;
    
    private UILabel m_count;

    private GiftPackageItemUnit m_DataUnit;
    //---------------------初始化UI-------------------------------
    //UI是否初始化
    private bool isPageInit = false;
    //------------------------------------------------------------  

    //初始化UI
    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;
            m_texture = CMiscHelp.GetChildComponent<UITexture>(transform, "iconTexture");
            m_count = CMiscHelp.GetChildComponent<UILabel>(transform, "count");
            // The original icon scale is captured once and passed to every icon load.
            m_org_TextureScale = m_texture.transform.localScale;
        }
    }

    public void OnPageShow()
    {
    }

    void Update()
    {
        if (!m_textureDone)
        {
            m_textureDone = CMiscHelp.SetTextureIcon(m_texture, CShopManager.GetIconPath(m_DataUnit.configID), m_org_TextureScale);
        }
    }

    public void SetItemData( int index)
    {
        // A null entry means there is no item at this slot, such as the spare cells in the last
        // row, and the cell is hidden.
        m_DataUnit=(GiftPackageItemUnit)GiftPreviewManager.GetInstance().GetCurGiftPackageList().GetValue(index);
        if (m_DataUnit!=null)
        {
            this.InitUI();
            CMiscHelp.SetActive(this.transform, true);
        }
        else
        {
            CMiscHelp.SetActive(this.transform, false);
        }
    }

    /// <summary>
    /// 初始化ui展示
    /// </summary>
    private void InitUI()
    {
       // The success result decides whether Update keeps retrying the icon.
       m_textureDone = CMiscHelp.SetTextureIcon(m_texture, CShopManager.GetIconPath(m_DataUnit.configID), m_org_TextureScale);
       m_count.text = m_DataUnit.count.ToString();
    }


    private void ClickItem()
    {
        // Opens the shop's item preview for this cell's config id.
        CShopManager.GetInstance().ItemPreview(m_DataUnit.configID);
    }
}
