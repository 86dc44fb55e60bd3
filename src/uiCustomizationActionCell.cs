/*
 * Shows one dance-show action item in a cell: its name, a button sprite, either a price or a
 * remaining time, and an icon. SetData fills the widgets from a CustomItem and hides the cell when
 * given null, so the widget lookups in OnPageInit must have run first. Update retries loading the
 * icon each frame until it succeeds. When the manager flags a change for this cell's item ID,
 * Update fetches that item again and re-applies it. OnButtonClickProc asks the manager to equip an
 * owned item or to buy one that is not owned.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiCustomizationActionCell : MonoBehaviour
{
    private UITexture m_uiIcon = null;
    private UILabel m_uiName = null;
    private UISprite m_uiButtonIcon = null;
    private UISprite m_uiVipLevel = null;
    private UISprite m_uiCurrencyType = null;
    private UILabel m_uiPrice = null;
    private UILabel m_uiRemainderTime = null;

    /// <summary>
    /// Guards the lookups so OnPageInit can be called from Awake and again from elsewhere without
    /// repeating them.
    /// </summary>
    private bool isPageInit = false;
    private CustomItem m_Data = null;
    /// <summary>
    /// False until SetTextureIcon reports success; SetData resets it so the next item's icon gets
    /// loaded.
    /// </summary>
    private bool m_IsIconReady = false;
    /// <summary>
    /// Icon scale captured in Awake and passed to every icon load.
    /// </summary>
    private Vector3 m_IconSize = Vector3.zero;

    public void OnPageInit()
    {
        if (isPageInit)
            return;
        isPageInit = true;
        m_uiIcon = transform.Find("icon").GetComponent<UITexture>();
        m_uiName = transform.Find("name").GetComponent<UILabel>();
        m_uiButtonIcon = transform.Find("btnBuy/BUTTON").GetComponent<UISprite>();
        m_uiVipLevel = transform.Find("vipLevel").GetComponent<UISprite>();
        m_uiCurrencyType = transform.Find("currencyType").GetComponent<UISprite>();
        m_uiPrice = transform.Find("price").GetComponent<UILabel>();
        m_uiRemainderTime = transform.Find("remainderTime").GetComponent<UILabel>();
    }
    
    /// <summary>
    /// Reads m_uiIcon, so OnPageInit is called here first; it does nothing if it has already run.
    /// </summary>
    void Awake()
    {
        OnPageInit();
        m_IconSize = m_uiIcon.transform.localScale;
    }

    void Update()
    {
        //更新贴图
        if (false == m_IsIconReady)
        {
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiIcon, _GetIconFullName(), m_IconSize);
        }

        // Every cell reads the same manager flag; only the cell whose item ID equals ChangedCellID
        // clears it and refreshes.
        if (null != m_Data && CCustomizationManager.GetInstance().IsCustomizationCellChanged && CCustomizationManager.GetInstance().ChangedCellID == m_Data.ID)
        { 
            CCustomizationManager.GetInstance().IsCustomizationCellChanged = false;
            CustomItemList itemList = CCustomizationManager.GetInstance().GetItemListPtr(enumCustomizationType.DanceShowAction);
            if (null != itemList)
            {
                // If the lookup returns null, SetData hides this cell.
                SetData(itemList.GetItemByID(m_Data.ID));
            }
        }
    }

    private void OnButtonClickProc(GameObject destObj) 
    {
        if (null == destObj || null == m_Data)
        {
            return;
        }
        if (m_Data.IsOwned)
        {
            CCustomizationManager.GetInstance().RequestEquip(enumCustomizationType.DanceShowAction, m_Data.ID, m_Data.IsEquiped);
        }
        else
        {
             CCustomizationManager.GetInstance().RequestBuy(enumCustomizationType.DanceShowAction, m_Data.ID);
        }
    }
    
	public void SetData(CustomItem info)
    {
        m_Data = info;
        m_IsIconReady = false;

        if (null == m_Data)
        { 
            gameObject.SetActive(false);
            return;
        }

        m_uiName.text = m_Data.Name;

        if (m_Data.IsOwned)
        {
            // Owned items show the button sprite for their equipped state and the remaining time
            // instead of a price.
            m_uiButtonIcon.spriteName = m_Data.IsEquiped ? "button2" : "button1";
            CMiscHelp.SetActive(m_uiVipLevel, false);
            CMiscHelp.SetActive(m_uiCurrencyType, false);
            CMiscHelp.SetActive(m_uiPrice, false);
            CMiscHelp.SetActive(m_uiRemainderTime, true);
            m_uiRemainderTime.text = m_Data.RemainderTime.ToString();
        }
        else
        {
            m_uiButtonIcon.spriteName = "button";
            CMiscHelp.SetActive(m_uiVipLevel, 0 < m_Data.VipLevel);
            CMiscHelp.SetActive(m_uiCurrencyType, true);
            CMiscHelp.SetActive(m_uiPrice, true);

            // Gold takes precedence: Gold 0 and Diamond 50 give the diamond sprite and "50", while
            // any positive Gold shows the gold price even if Diamond is also set.
            if (0 < m_Data.Gold)
            { 
                m_uiCurrencyType.spriteName = "gold";
                m_uiPrice.text = m_Data.Gold.ToString();
            }
            else
            {
                m_uiCurrencyType.spriteName = "diamond";
                m_uiPrice.text = m_Data.Diamond.ToString();
            }

            CMiscHelp.SetActive(m_uiRemainderTime, false);
        }
    }

    private string _GetIconFullName()
    {
        if (null != m_Data)
        {
            return "test";
        }
        else
        {
            return "none";
        }
    }
}
