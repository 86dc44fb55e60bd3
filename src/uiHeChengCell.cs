/*
 * One row in the crafting list. It shows the item's quality sprite, icon, name and owned count.
 * When activated, it writes its item into CFragmentManager as the selected print, which
 * uiFragmentHeCheng polls in Update. Icon loads are retried each frame until SetTextureIcon
 * reports success.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiHeChengCell : MonoBehaviour
{
    private GameObject m_BGSelected;
    private UISprite m_QualityLevel;
    private UITexture m_BPIcon;
    private UILabel m_BPName;
    private UILabel m_OwnedCount;
    private GameObject m_EquipSign;

    private bool isPageInit = false;

    private CItemBase m_Data = null;
    private Vector3 m_PhotoSize;
    private bool m_IsIconReady = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_BGSelected = transform.Find("root/bgSelected").gameObject;
            m_QualityLevel = transform.Find("root/other/wp1").GetComponent<UISprite>();
            m_BPIcon = transform.Find("root/icon").GetComponent<UITexture>();
            m_BPName = transform.Find("root/name").GetComponent<UILabel>();
            m_OwnedCount = transform.Find("root/count").GetComponent<UILabel>();
            m_EquipSign = transform.Find("root/top").gameObject;
        }
    }

    /// <summary>
    /// The selection and equip markers are always cleared. A null item shows the default quality,
    /// hides the icon and shows the default name with "X 0".
    /// </summary>
    public void SetData(CItemBase info)
    {
        m_Data = info;
        CMiscHelp.SetActive(m_BGSelected, false);
        CMiscHelp.SetActive(m_EquipSign, false);
        if (null != m_Data)
        {
            m_QualityLevel.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(m_Data.quality);
            CMiscHelp.SetActive(m_BPIcon.gameObject, true);
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_BPIcon, CShopManager.GetIconPath(m_Data.configID), m_PhotoSize);
            m_BPName.text = CPropManager.GetName(m_Data.configID);
            m_OwnedCount.text = "X " + CPropManager.GetInstance().GetPropAmount(m_Data.configID);
        }
        else
        {
            m_QualityLevel.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(ItemQuality.DEFAULT);
            CMiscHelp.SetActive(m_BPIcon.gameObject, false);
            m_BPName.text = CFragmentManager.DefaultName;
            m_OwnedCount.text = "X 0";
        }
    }

    /// <summary>
    /// Writes this row's configID and serverID as the selection, or -1 for an empty row. It also
    /// raises IsNeedRefreshUpdate so the panel resets its counts. When the tens digit is 2 (for
    /// example, 70021 gives 21 / 10 = 2), an upgrade-level hint is shown.
    /// </summary>
    void OnActive()
    {
        CFragmentManager.GetInstance().SelectedPrintID = (null != m_Data ? m_Data.configID : -1);
        CFragmentManager.GetInstance().SelectedPrintBarID = (null != m_Data ? m_Data.serverID : -1);
        CFragmentManager.GetInstance().IsNeedRefreshUpdate = true;
        if (((CFragmentManager.GetInstance().SelectedPrintID % 1000) / 10) == 2)
        {
            CMiscHelp.ShowMessageHint("update_level_tip", true);
        }
        CMiscHelp.SetActive(m_BGSelected.gameObject, true);
    }
    /// <summary>
    /// Clears the highlight that OnActive turned on.
    /// </summary>
    void OnDisactive()
    {
        CMiscHelp.SetActive(m_BGSelected.gameObject, false);
    }

    void Awake()
    {
        // Captures the icon's scale for every later SetTextureIcon call.
        m_PhotoSize = m_BPIcon.transform.localScale;
        m_IsIconReady = false;
    }

    void Update()
    {
        if (null != m_Data)
        {
            if (!m_IsIconReady)
            {
                m_IsIconReady = CMiscHelp.SetTextureIcon(m_BPIcon, CShopManager.GetIconPath(m_Data.configID), m_PhotoSize);
            }
        }
    }
}
