/*
 * Displays one reward item: a count badge, a name from the shop config and an icon fetched from
 * the resource manager. Init must be called before SetData, because SetData writes to the labels
 * Init finds. Update asks for the icon texture each frame until it is returned, then stops asking.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiLotteryAwardItem : MonoBehaviour 
{
    UILabel                     m_count;
    UITexture                   m_iconTexture;
    Transform                   m_particle;
    UILabel                     m_name;
    int                         m_configid;
    int                         m_num = 0;
    bool                        m_bLoaded = false;

    /// <summary>
    /// Init resets the item id and count and looks up children again on every call. Both popups
    /// call it before each SetData.
    /// </summary>
    public void Init()
    {
        m_configid = 0;
        m_num = 0;
        m_count = transform.FindChild("count").GetComponent<UILabel>();
        m_iconTexture = m_iconTexture = transform.FindChild("panel/texture").GetComponent<UITexture>();
        m_particle = transform.FindChild("panel/1087");
        m_name = transform.FindChild("name/name").GetComponent<UILabel>();
    }

    public void SetData(int configid, int num)
    {
        m_configid = configid;
        m_num = num;
        // Clearing m_bLoaded makes Update fetch the icon for the new item id.
        m_bLoaded = false;
        // The "x" badge appears only for counts above one; a count of 0 or 1 hides it.
        if (m_num > 1)
        {
            m_count.text = "x" + m_num;
            CMiscHelp.SetActive(m_count, true);
        }
        else
        {
            CMiscHelp.SetActive(m_count, false);
        }

        m_name.text = ZaldaDor.Logic.CShopConfig.GetInstance().GetName(m_configid);
    }

    void Update()
    {
        // A null texture means it is not ready yet, so the item tries again next frame. The icon
        // stays as it was until then.
        if (!m_bLoaded)
        {
            Texture2D tex = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetTexture(ZaldaDor.Logic.CShopManager.GetIconPath(m_configid));
            if (null != tex)
            {
                m_bLoaded = true;
                m_iconTexture.mainTexture = tex;

                CMiscHelp.SetActive(m_iconTexture, true);
            }
        }
    }
}
