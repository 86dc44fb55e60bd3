/*
 * A list cell for one item: a quality frame, an icon, the item's name, the owned count, and a
 * selection highlight. Awake caches the child widgets through OnPageInit and records the icon's
 * original scale. SetData then fills the widgets, or resets them when given null. If the icon
 * texture is not ready, Update retries the load every frame until it reports success. When
 * activated, the cell writes its item's config and server IDs into the CFragmentManager selection,
 * or -1 when it is empty, and shows the highlight.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiBlueprintCell : MonoBehaviour
{
    private GameObject m_BGSelected;
    private UISprite m_QualityLevel;
    private UITexture m_BPIcon;
    private UILabel m_BPName;
    private UILabel m_OwnedCount;
    private GameObject m_EquipSign;

    private bool isPageInit = false;

    private CItemBase m_Data;
    private Vector3 m_PhotoSize;
    private bool m_IsIconReady;

    public void OnPageInit()
    {
        // The guard makes repeat calls harmless, so both Awake and outside code can call this.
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

    public void SetData(CItemBase info)
    {
        m_Data = info;
        CMiscHelp.SetActive(m_BGSelected, false);
        CMiscHelp.SetActive(m_EquipSign, false);
        if (m_Data != null)
        {
            m_QualityLevel.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(m_Data.quality);
            CMiscHelp.SetActive(m_BPIcon.gameObject, true);
            // A false result leaves m_IsIconReady clear, and Update then keeps retrying the same
            // icon path.
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_BPIcon, CShopManager.GetIconPath(m_Data.configID), m_PhotoSize);
            m_BPName.text = CPropManager.GetName(m_Data.configID);
            // Displays the current amount held, for example "X 3" when three are owned.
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

    void OnActive()
    { 
        // Other cells, such as uiComposeMaterialCell, read SelectedPrintID to look up how many
        // materials are needed.
        CFragmentManager.GetInstance().SelectedPrintID = (null != m_Data) ? m_Data.configID : -1;
        CFragmentManager.GetInstance().SelectedPrintBarID = (null != m_Data) ? m_Data.serverID : -1;
        CMiscHelp.SetActive(m_BGSelected.gameObject, true);
    }

    void OnDisactive()
    {
        CMiscHelp.SetActive(m_BGSelected.gameObject, false);
    }

    private void Awake()
    {
        OnPageInit();
        // OnPageInit runs first because m_BPIcon is only assigned there; the scale is reused as
        // the icon size for every load.
        m_PhotoSize = m_BPIcon.transform.localScale;
        m_IsIconReady = false;
    }

    private void Update()
    {
        if (null != m_Data && !m_IsIconReady)
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_BPIcon, CShopManager.GetIconPath(m_Data.configID), m_PhotoSize);
    }
}
