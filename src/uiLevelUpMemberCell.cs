/*
 * Drives a cell that shows one owned item's quality frame, icon, name and current amount, or a
 * default placeholder when no item is given. Awake runs OnPageInit to find the child widgets and
 * stores the icon's scale. SetData fills every widget and tries the icon once. Update keeps
 * retrying the icon while an item is set and the icon is not ready.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;

public class uiLevelUpMemberCell : MonoBehaviour
{
    private UISprite m_QualityLevel;
    private UITexture m_Icon;
    private UILabel m_Name;
    private UILabel m_OwnedCount;
    private bool isPageInit = false;
    private CItemBase m_Data;
    private Vector3 m_PhotoSize;
    /// <summary>
    /// Holds the result of the last SetTextureIcon call, which tells Update whether it must keep
    /// retrying.
    /// </summary>
    private bool m_IsIconReady = false;

    public void OnPageInit()
    {
        if(isPageInit == false)
        {
            isPageInit = true;
            this.m_QualityLevel = this.transform.Find("WP/photo/photobg").GetComponent<UISprite>();
            this.m_Icon = this.transform.Find("WP/photo/photoicon").GetComponent<UITexture>();
            this.m_Name = this.transform.Find("WP/label").GetComponent<UILabel>();
            this.m_OwnedCount = this.transform.Find("WP/photo/label").GetComponent<UILabel>();
        }
    }

    public void SetData(CItemBase info)
    {
        m_Data = info;
        if (m_Data != null)
        {
            m_QualityLevel.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(m_Data.quality);
            CMiscHelp.SetActive(m_Icon.gameObject, true);
            // The load can fail on the first attempt; in that case Update retries every frame
            // using the same path and scale.
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_Icon, CShopManager.GetIconPath(m_Data.configID), this.m_PhotoSize);
            m_Name.text = CPropManager.GetName(m_Data.configID);
            // The amount is read only when SetData is called; for example, 5 shows "X 5", and the
            // label does not follow later changes to the amount.
            m_OwnedCount.text = "X " + CPropManager.GetInstance().GetPropAmount(m_Data.configID);
        }
        else
        {
            m_QualityLevel.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(ItemQuality.DEFAULT);
            // Null data hides the icon, and because m_Data is null, Update also stops retrying.
            CMiscHelp.SetActive(m_Icon.gameObject, false);
            m_Name.text = CFragmentManager.DefaultName;
            m_OwnedCount.text = "X 0";
        }
    }

    private void OnActive()
    {

    }

    void Awake()
    {
        // m_Icon comes only from OnPageInit, so run it here before reading the icon.
        OnPageInit();
        this.m_PhotoSize = m_Icon.transform.localScale;
        this.m_IsIconReady = false;
    }

    void Update()
    {
        if (m_Data != null && !m_IsIconReady)
        {
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_Icon, CShopManager.GetIconPath(m_Data.configID), m_PhotoSize);
        }
    }
}
