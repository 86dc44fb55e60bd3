/*
 * Shows one keep-login award: its icon, its amount, and a seal or darkened look chosen by its
 * claim state. The owning row calls SetIndex with a flat award index, which reads the award from
 * the shared current activity detail. The icon load is retried in Update until it reports success,
 * and a click either claims the award or previews the item.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiActivityKeepLoginAwardCell : MonoBehaviour
{
    private bool isPageInit = false;
    /// <summary>
    /// Set false again on every refresh so that Update retries the icon load until SetTextureIcon
    /// reports success.
    /// </summary>
    private bool m_bTextureDone = false;
    private int m_nConfigID;
    private int m_nAmount;
    private int m_index;
    private UITexture m_texture;

    private UISprite m_spriteBG;
    private UILabel m_amount;
    

    /// <summary>
    /// Holds the icon's scale from the prefab, so each icon load can apply the same base size.
    /// </summary>
    private Vector3 m_org_texScale;
    private CActivityKeepLogin m_cellData;
    private Transform m_uiSeal;

    /// <summary>
    /// Caches the child widgets. It must run before SetIndex, because FreshUI and ControlIconRoot
    /// use these references.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            m_texture = CMiscHelp.GetChildComponent<UITexture>(transform, "iconTexture");
            m_spriteBG = CMiscHelp.GetChildComponent<UISprite>(transform, "bg");
            m_org_texScale = m_texture.transform.localScale;
            m_amount = CMiscHelp.GetChildComponent<UILabel>(transform, "count");
            m_uiSeal = CMiscHelp.GetChildComponent<Transform>(transform, "zhang");
        }
    }

    void Update()
    {
        if (!m_bTextureDone)
        {
            m_bTextureDone = CMiscHelp.SetTextureIcon(m_texture, CShopManager.GetIconPath(m_nConfigID), m_org_texScale);
        }
    }

    /// <summary>
    /// The index counts across all rows. Cells past the last award are hidden, so with 12 awards,
    /// row 2 covers indices 10 to 14, and cells 12, 13 and 14 are switched off.
    /// </summary>
    public void SetIndex(int index)
    {
        m_index = index;
        IActivityDetail activityInfo = CActivityManager.CurrentActivityDetail;
        if (activityInfo == null)
            return;
        // If the current detail is not a keep-login activity, this cast throws.
        CActivityKeepLogin keeplog = (CActivityKeepLogin)activityInfo;
        CAwardInfo<int> awardinfoArray = keeplog != null ? keeplog.GetCAwardInfoArray() : null;

        m_cellData = keeplog;
        if (index < awardinfoArray.AwardCount)
        {
            m_nConfigID = awardinfoArray.AwardList.GetItemByIndex(index).ConfigId;
            m_nAmount = awardinfoArray.AwardList.GetItemByIndex(index).Amount;
            FreshUI();
        }
        else
        {
            CMiscHelp.SetActive(this.transform, false);
        }
    }
    void FreshUI()
    {
        m_bTextureDone = CMiscHelp.SetTextureIcon(m_texture, CShopManager.GetIconPath(m_nConfigID), m_org_texScale);
        m_amount.text = "x" + m_nAmount;
        ControlIconRoot();
    }

    /// <summary>
    /// The state dictionary is keyed from 1, so index 0 reads key 1. State 0 shows the seal, state
    /// 1 hides it at full colour, and state 2 hides it and blacks out the background and icon. Any
    /// other value leaves the widgets as they were.
    /// </summary>
    void ControlIconRoot()
    {
        if (m_cellData != null)
        {
            int state = m_cellData.GetStateDictionary()[m_index + 1];
            if (state == 0)
            {
                CMiscHelp.SetActive(m_uiSeal, true);
                m_spriteBG.color = new Color(255.0f, 255.0f, 255.0f);
                m_texture.color = new Color(255.0f, 255.0f, 255.0f);
            }
            else if (1 == state)
            {
                CMiscHelp.SetActive(m_uiSeal, false);
                m_spriteBG.color = new Color(255.0f, 255.0f, 255.0f);
                m_texture.color = new Color(255.0f, 255.0f, 255.0f);
            }
            else if (2 == state)
            {
                CMiscHelp.SetActive(m_uiSeal, false);
                m_spriteBG.color = new Color(0.0f, 0.0f, 0.0f);
                m_texture.color = new Color(0.0f, 0.0f, 0.0f);
                
            }
        }
    }

    /// <summary>
    /// Only state 1 claims the award by its 0-based index. Every other state, including one already
    /// claimed, opens the item preview.
    /// </summary>
    private void OnClickItem()
    {
        int state = m_cellData.GetStateDictionary()[m_index + 1];
        if (1 == state)
        {
            CActivityManager.GetInstance().AcceptAward(m_index);
        }
        else
        {
            CShopManager.GetInstance().ItemPreview(m_nConfigID);
        }
       
    }
}
