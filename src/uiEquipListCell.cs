/*
 * An inventory list cell for one equipment item. It shows the quality frame, icon, name and
 * validity text, the fashion star rating and an equipped marker. It also shows an embedded gem's
 * icon and level when the item has one. OnPageInit caches the widgets and sets up the star widget.
 * SetData fills them for an item or resets them for null. Update retries the main icon until it
 * loads. When activated, the cell writes the item's config and server IDs into CFragmentManager's
 * equip selection, or -1 for an empty cell, and shows the highlight.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiEquipListCell : MonoBehaviour
{
    private GameObject m_BGSelected;
    private UISprite m_QualityLevel;
    private UITexture m_BPIcon;
    private UILabel m_BPName;
    private UILabel m_BPCount;
    private uiStarCount m_StarCount;
    private GameObject m_EquipSign;
    private UISprite m_MaterialIcon1;
    private UITexture jewelTag;
    /// <summary>
    /// Set once the gem icon loads and cleared on each SetData, so a reused cell loads the gem
    /// texture of its current item.
    /// </summary>
    private bool jewelTagDone;
    private UILabel m_Level;

    private bool isPageInit = false;

    private CItemBase m_Data;
    private Vector3 m_PhotoSize;
    private bool m_IsIconReady;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_BGSelected = transform.Find("root/bgSelected").gameObject;
            m_QualityLevel = transform.Find("root/other/wp1").GetComponent<UISprite>();
            m_BPIcon = transform.Find("root/icon").GetComponent<UITexture>();
            m_BPName = transform.Find("root/name").GetComponent<UILabel>();
            m_BPCount = transform.Find("root/count").GetComponent<UILabel>();
            m_StarCount = transform.Find("root/starRoot").GetComponent<uiStarCount>();
            m_EquipSign = transform.Find("root/equipRoot").gameObject;
            // CMiscHelp.GetChildComponent is used for the optional children, while the earlier
            // lookups call GetComponent directly on Find.
            m_MaterialIcon1 = CMiscHelp.GetChildComponent<UISprite>(transform, "root/icon 1");
            jewelTag = CMiscHelp.GetChildComponent<UITexture>(transform, "root/jewelTag");
            m_Level = CMiscHelp.GetChildComponent<UILabel>(transform, "root/level");

            // These child names are passed to uiStarCount.OnPageInit for it to set up its own
            // parts.
            List<string> path_list = new List<string>();
            path_list.Add("1");
            path_list.Add("2");
            path_list.Add("star");

            m_StarCount.OnPageInit(path_list);
        }
    }

    public void SetData(CItemBase info)
    {
        m_Data = info;
        jewelTagDone = false;
        CMiscHelp.SetActive(m_BGSelected, false);
        if (m_Data != null)
        {
            m_QualityLevel.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(m_Data.quality);
            CMiscHelp.SetActive(m_BPIcon.gameObject, true);
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_BPIcon, CShopManager.GetIconPath(m_Data.configID), m_PhotoSize);
            m_BPName.text = CShopConfig.GetInstance().GetName(m_Data.configID);

            // CMyPackageManager writes the item's validation text straight into the count label.
            CMyPackageManager.GetInstance().SetValidationDesc(m_BPCount, info.validation);

            CMiscHelp.SetActive(m_StarCount, true);
            m_StarCount.SetData(m_Data.fashionStarValue);

            // The marker shows only when equipState is exactly 1.
            CMiscHelp.SetActive(m_EquipSign, m_Data.equipState == 1);
        }
        else
        {
            m_QualityLevel.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(ItemQuality.DEFAULT);
            CMiscHelp.SetActive(m_BPIcon.gameObject, false);
            m_BPName.text = CFragmentManager.DefaultName;

            // info is null on this branch, so the validity text is left empty.
            m_BPCount.text = string.Empty;

            CMiscHelp.SetActive(m_StarCount, false);
            CMiscHelp.SetActive(m_EquipSign, false);
            CMiscHelp.SetActive(m_EquipSign, false);
        }


        // This block runs after both branches above, so a null item always hides the gem icon and
        // level. A gem ID of 0 counts as no gem.
        if (info != null && info.property.GetInt("EmbedGemId", 0) != 0)
        {
            // jewelTagDone was cleared at the top of SetData, so this always tries one load per
            // call. There is no per-frame retry for the gem.
            if (!jewelTagDone)
            {
                jewelTagDone = CMiscHelp.SetTextureIcon(jewelTag, CShopManager.GetIconPath(info.property.GetInt("EmbedGemId", 0)), jewelTag.transform.localScale);
            }
            // If no jewel data is found, m_Level keeps its earlier text but is still shown below.
            JewelData jd = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(info.property.GetInt("EmbedGemId", 0));
            if (jd != null)
            {
                int level = jd.Level;
                m_Level.text = level.ToString();
            }
            CMiscHelp.SetActive(m_Level, true);
            CMiscHelp.SetActive(jewelTag, true);
        }
        else
        {
            CMiscHelp.SetActive(m_Level, false);
            CMiscHelp.SetActive(jewelTag, false);
        }
    }

    void OnActive()
    {
        // This mirrors the blueprint cell, but fills the Equip selection fields instead of the
        // Print ones.
        CFragmentManager.GetInstance().SelectedEquipID = (null != m_Data) ? m_Data.configID : -1;
        CFragmentManager.GetInstance().SelectedEquipBarID = (null != m_Data) ? m_Data.serverID : -1;
        CMiscHelp.SetActive(m_BGSelected.gameObject, true);
    }

    void OnDisactive()
    {
        CMiscHelp.SetActive(m_BGSelected.gameObject, false);
    }

    private void Awake()
    {
        // Only the icon scale is read here, so OnPageInit has to have run already.
        m_PhotoSize = m_BPIcon.transform.localScale;
        m_IsIconReady = false;
    }

    private void Update()
    {
        // An empty cell has no icon to load.
        if (null == m_Data) return;
        if (!m_IsIconReady)
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_BPIcon, CShopManager.GetIconPath(m_Data.configID), m_PhotoSize);
    }
}
