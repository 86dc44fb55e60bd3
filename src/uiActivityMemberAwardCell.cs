/*
 * Shows one membership award icon and its count. SetItemDetail stores the award and attempts the
 * icon load. Update keeps retrying that load until it succeeds, and a click previews the item.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiActivityMemberAwardCell : MonoBehaviour
{
    private UILabel m_countLabel;
    private UITexture m_texture;
    private Vector3 m_textureOrgScale;
    private bool m_textureDone;
    private int m_configID;
    private int m_count;

    private MemberAwardUnit m_info;

    /// <summary>
    /// Must run before SetItemDetail, because OnInit writes to the count label found here.
    /// </summary>
    public void OnPageInit()
    {
        m_texture = CMiscHelp.GetChildComponent<UITexture>(transform, "icon");
        m_textureOrgScale = m_texture.transform.localScale;
        m_countLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "countLabel");
    }
    void Start()
    {

    }
    private void OnInit()
    {
        if (!m_textureDone)
        {
            m_textureDone = CMiscHelp.SetTextureIcon(m_texture, CShopManager.GetIconPath(m_configID), m_textureOrgScale);
        }
        m_countLabel.text = m_count.ToString();
    }
    void Update()
    {
        if (!m_textureDone)
        {
            m_textureDone = CMiscHelp.SetTextureIcon(m_texture, CShopManager.GetIconPath(m_configID), m_textureOrgScale);
        }
    }

    /// <summary>
    /// A null award leaves the previous contents in place. Otherwise the texture flag is reset so
    /// the new icon gets loaded.
    /// </summary>
    public void SetItemDetail(MemberAwardUnit info)
    {
        if (info == null)
        {
            return;
        }
        m_info = info;
        m_textureDone = false;
        m_configID = info.AwardConfigID;
        m_count = info.AwardCount;
        OnInit();
    }

    private void OnClickItem()
    {
        CShopManager.GetInstance().ItemPreview(m_configID);
    }
}
