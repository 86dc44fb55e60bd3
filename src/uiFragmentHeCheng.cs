/*
 * Runs a crafting panel where the player picks an item from a horizontal list and converts it into
 * the item whose ID is ten higher. Each frame, Update polls flags and counters on the
 * CFragmentManager singleton: selection changes, received formulas, full-refresh requests,
 * fragment-count changes and count resets. In response it rebuilds the list, the two material
 * slots or the count labels. Buttons push count changes and compose requests back to that manager,
 * and Update redraws when the manager's FragmentUpdateCount changes. OnPageInit binds the widget
 * fields that the other methods read, and icons are retried every frame while m_Data is set.
 */
using System.Collections.Generic;
using System.Linq;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;

public class uiFragmentHeCheng : MonoBehaviour
{
    private UITexture m_uiItemIcon;
    private UITexture m_uiItemIcon1;
    private UILabel m_uiItemName;
    private UILabel m_uiItemName1;
    private UISprite m_uiItemQuality;

    private UILabel m_materialLeftCount;
    private UILabel m_materialRightCount;

    /// <summary>
    /// Config ID of the first fragment in the selected formula, or -1 after OnCountRefresh finds no
    /// formula or fragment.
    /// </summary>
    private int m_OldConfigID = -1;
    /// <summary>
    /// How many of the selected item one conversion consumes. OnCountRefresh resets it to 0 when
    /// there is no formula, or when the selected ID's tens digit is 2.
    /// </summary>
    private int m_UnitCount = 0;
    /// <summary>
    /// Always recomputed as the selected print ID plus 10, the ID that the formula lookups use.
    /// </summary>
    private int m_NewConfigID;

    /// <summary>
    /// Local copy of FragmentUpdateCount, used as the number of conversions: it is shown in the
    /// right count label and sent with the compose request.
    /// </summary>
    private int updateCount = 0;

    private uiHeChengMaterialCell m_MaterialLeft;
    private uiHeChengMaterialCell m_MaterialRight;
    private DMListView m_HeChengList;
    private bool isPageInit = false;
    
    /// <summary>
    /// Formula for the selected print. While it is non-null, Update keeps retrying both icons.
    /// </summary>
    private CFormula m_Data = null;
    /// <summary>
    /// Icon scales captured in Awake and passed to every SetTextureIcon call.
    /// </summary>
    private Vector3 m_PhotoSize;
    private Vector3 m_PhotoSize1;
    /// <summary>
    /// False until SetTextureIcon reports success for the matching icon; Update retries while these
    /// are false.
    /// </summary>
    private bool m_IsIconReady = false;
    private bool m_IsIconReady1 = false;


    void Awake()
    {
        m_PhotoSize = m_uiItemIcon.transform.localScale;
        m_PhotoSize1 = m_uiItemIcon1.transform.localScale;
    }

    void Update()
    {
        // This compares and then writes LastSelectedPrintID, so SetMaterialData runs once per
        // change of the selected print.
        if (CFragmentManager.GetInstance().LastSelectedPrintID != CFragmentManager.GetInstance().SelectedPrintID)
        {
            CFragmentManager.GetInstance().LastSelectedPrintID = CFragmentManager.GetInstance().SelectedPrintID;
            SetMaterialData();
        }
        

        // The manager flags a received compose formula; the flag is cleared first, so the slots
        // reload once per signal.
        if (CFragmentManager.GetInstance().IsComposeFormulaReceived)
        {
            CFragmentManager.GetInstance().IsComposeFormulaReceived = false;
            SetMaterialData();
        }
        // Resetting the selection to 0 and the last selection to -1 makes the first check in
        // Update fire on the next frame, so SetMaterialData runs again then.
        if (CFragmentManager.GetInstance().IsNeedRefreshAll)
        {
            CFragmentManager.GetInstance().IsNeedRefreshAll = false;
            CFragmentManager.GetInstance().SelectedPrintID = 0;
            CFragmentManager.GetInstance().LastSelectedPrintID = -1;

            SetPrintListData();
            SetMaterialData();
        }
        // The left label shows units consumed against units owned. For example, a unit cost of 3,
        // an update count of 4 and 20 owned gives "12/20", and the right label shows "4". When no
        // fragment is found, m_UnitCount keeps its previous value.
        if (CFragmentManager.GetInstance().LastFragmentUpdateCount != CFragmentManager.GetInstance().FragmentUpdateCount)
        {
            CFragmentManager.GetInstance().LastFragmentUpdateCount = CFragmentManager.GetInstance().FragmentUpdateCount;

            m_NewConfigID = CFragmentManager.GetInstance().SelectedPrintID + 10;
            CFormula formulaTmp = CFragmentManager.GetInstance().GetFormula(m_NewConfigID, false);
            CFragment fragment = (formulaTmp != null) ? formulaTmp.GetFragmentByIndex(0) : null;
            if (fragment != null)
            {
                m_OldConfigID = fragment.ConfigID;
                m_UnitCount = formulaTmp.GetNeedCountByIndex(0);
            }
            updateCount = CFragmentManager.GetInstance().FragmentUpdateCount;
            m_materialLeftCount.text = (m_UnitCount * updateCount) + "/" + CPropManager.GetInstance().GetPropAmount(CFragmentManager.GetInstance().SelectedPrintID);
            m_materialRightCount.text = updateCount.ToString();
        }
        // Set by uiHeChengCell.OnActive whenever a list entry is picked.
        if (CFragmentManager.GetInstance().IsNeedRefreshUpdate)
        {
            CFragmentManager.GetInstance().IsNeedRefreshUpdate = false;

            OnCountRefresh();
        }

        // The left icon is the source item (TargetItemID minus 10) and the right icon is the
        // target. Each is retried until its flag turns true.
        if (m_Data != null)
        {
            if (!m_IsIconReady)
            {
                m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiItemIcon, CShopManager.GetIconPath(m_Data.TargetItemID - 10), m_PhotoSize);
            }
            if (!m_IsIconReady1)
            {
                m_IsIconReady1 = CMiscHelp.SetTextureIcon(m_uiItemIcon1, CShopManager.GetIconPath(m_Data.TargetItemID), m_PhotoSize1);
            }
        }

    }

    /// <summary>
    /// Resets the panel to zero conversions. It looks up the unit cost, but forces it to 0 when (ID
    /// % 1000) / 10 is 2; for example, 70021 gives 21 / 10 = 2. It then writes "unit/owned" and
    /// asks the manager to set the target's count with mode 0. The buttons pass 2 for btnAdd, 1 for
    /// btnReduce and 3 for btnMax.
    /// </summary>
    public void OnCountRefresh()
    {
        m_OldConfigID = -1;
        m_UnitCount = 0;
        m_NewConfigID = CFragmentManager.GetInstance().SelectedPrintID + 10;
        // This uses the selected ID plus 10, so the formula looked up matches the one Update and
        // btnMax use.
        CFormula formulaTmp = CFragmentManager.GetInstance().GetFormula(m_NewConfigID, false);
        CFragment fragment = (formulaTmp != null) ? formulaTmp.GetFragmentByIndex(0) : null;
        if (fragment != null)
        {
            m_OldConfigID = fragment.ConfigID;
            m_UnitCount = formulaTmp.GetNeedCountByIndex(0);
        }
        if (((CFragmentManager.GetInstance().SelectedPrintID % 1000) / 10) == 2)
        {
            m_UnitCount = 0;
        }
        m_materialLeftCount.text = m_UnitCount + "/" + CPropManager.GetInstance().GetPropAmount(CFragmentManager.GetInstance().SelectedPrintID);
        CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedPrintID + 10, 0);
    }
    /// <summary>
    /// Binds the slot cells, the list and the labels by hierarchy path under this panel, and lays
    /// the list out horizontally with minimum alignment. Update, SetMaterialData and the button
    /// handler read these fields.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            m_MaterialLeft = CMiscHelp.GetChildComponent<uiHeChengMaterialCell>(transform, "subWnd_Main/top/MaterialLeft");
            m_MaterialRight = CMiscHelp.GetChildComponent<uiHeChengMaterialCell>(transform, "subWnd_Main/top/MaterialRight");
            m_HeChengList = CMiscHelp.GetChildComponent<DMListView>(transform, "HeChengList");
            m_uiItemIcon = CMiscHelp.GetChildComponent<UITexture>(transform, "subWnd_Main/top/MaterialLeft/icon");
            m_uiItemIcon1 = CMiscHelp.GetChildComponent<UITexture>(transform, "subWnd_Main/top/MaterialRight/icon");
            m_uiItemName = CMiscHelp.GetChildComponent<UILabel>(transform, "subWnd_Main/top/MaterialLeft/name");
            m_uiItemName1 = CMiscHelp.GetChildComponent<UILabel>(transform, "subWnd_Main/top/MaterialRight/name");
            m_materialLeftCount = CMiscHelp.GetChildComponent<UILabel>(transform, "subWnd_Main/top/MaterialLeft/count");
            m_materialRightCount = CMiscHelp.GetChildComponent<UILabel>(transform, "subWnd_Main/top/MaterialRight/count");
            m_HeChengList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        }
    }

    /// <summary>
    /// Resets the selected fragment's count with mode 0 and clears the selection to 0 with the last
    /// selection at -1, so the next Update sees a change and loads the slots. It then rebuilds the
    /// list.
    /// </summary>
    public void OnPageShow()
    {
         CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedFragmentID, 0);
        CFragmentManager.GetInstance().SelectedPrintID = 0;
        CFragmentManager.GetInstance().LastSelectedPrintID = -1;
        SetPrintListData();
    }
    public void OnPageHide()
    {
    }

    /// <summary>
    /// Collects WorkShop-group items whose local "hecheng" property is 1 and whose configID / 10000
    /// is 7: 70021 passes, while 80021 gives 8 and is skipped. A missing group leaves the list as
    /// it was.
    /// </summary>
    private void SetPrintListData()
    {
        CPropGroup group = CPropManager.GetInstance().GetGroup(enumPropType.enumPropType_WorkShop);
        if (null == group)
        {
            return;
        }

        List<CPropItem> listItem = new List<CPropItem>(); ;


        for (int i = 0, itemCount = group.GetCount(); i < itemCount; ++i)
        {

            CPropItem propItem = CPropManager.GetInstance().GetPropItem(group.GetItemByIndex(i));
            CDataProperty propLocalInfo = CPropManager.GetLocalProperty(propItem.configID);
            if (propLocalInfo.GetInt("hecheng", 0) == 1)//is print
            {
                if (propItem.configID / 10000 == 7)
                {
                    listItem.Add(propItem);
                }

            }

        }
        // Keeps the first item per configID: an item survives only when FindIndex of its ID equals
        // its own index. For example, [70010, 70020, 70010] keeps indices 0 and 1, and index 2 is
        // dropped because its FindIndex returns 0.
        listItem = listItem
       .Where((x, i) => listItem.FindIndex(z => z.configID == x.configID) == i)
       .ToList();
        
        // Resizes the list view against the deduplicated items. When it has fewer rows, it grows
        // by the difference and fills rows from listCount upward. When it has more, it removes the
        // surplus and refills every row from 0.
        m_HeChengList.DeleteAll();
        int instanceCount = listItem.Count;
        int listCount = m_HeChengList.GetCount();
        if (listCount < instanceCount)
        {
            m_HeChengList.Increase(instanceCount - listCount);
            for (int i = listCount; i < instanceCount; ++i)
            {
                m_HeChengList.GetChild(i).GetComponent<uiHeChengCell>().SetData(listItem[i]);
                
            }
        }
        else if (listCount > instanceCount)
        {
            m_HeChengList.Remove(listCount - instanceCount);

            for (int i = 0; i < instanceCount; ++i)
            {
                CPropItem item = listItem[i];
                m_HeChengList.GetChild(i).GetComponent<uiHeChengCell>().SetData(item);
            }
        }
    }

    /// <summary>
    /// Loads the two slots for the selected print. Without a formula, the left slot shows the
    /// selected item's own icon and name (the icon is hidden when the selection is 0), the right
    /// icon is hidden, its name is blanked and the right count reads "0". With a formula, both
    /// slots and icons are shown, and the names come from the selected ID and the ID plus 10.
    /// </summary>
    private void SetMaterialData()
    {
        m_Data = CFragmentManager.GetInstance().GetMaterialFormula(CFragmentManager.GetInstance().SelectedPrintID);
        if (CFragmentManager.GetInstance().SelectedPrintID == 0)
        {
            CMiscHelp.SetActive(m_uiItemIcon, false);
        }
        if (null == m_Data)
        {
            m_materialRightCount.text = "0";
            CMiscHelp.SetActive(m_MaterialLeft.gameObject, true);
            CMiscHelp.SetActive(m_uiItemIcon, CFragmentManager.GetInstance().SelectedPrintID != 0);

            CMiscHelp.SetActive(m_uiItemIcon1, false);

            m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiItemIcon, CShopManager.GetIconPath(CFragmentManager.GetInstance().SelectedPrintID), m_PhotoSize);
            m_uiItemName.text = CShopConfig.GetInstance().GetName(CFragmentManager.GetInstance().SelectedPrintID);
            
            m_uiItemName1.text = "";

            return;
        }
        m_IsIconReady = false;
        m_materialRightCount.text = updateCount.ToString();
        CMiscHelp.SetActive(m_MaterialLeft.gameObject, true);
        CMiscHelp.SetActive(m_MaterialRight.gameObject, true);

        CMiscHelp.SetActive(m_uiItemIcon.gameObject, true);
        CMiscHelp.SetActive(m_uiItemIcon1.gameObject, true);

        m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiItemIcon, CShopManager.GetIconPath(m_Data.TargetItemID - 10), m_PhotoSize);
        m_uiItemName.text = CShopConfig.GetInstance().GetName(CFragmentManager.GetInstance().SelectedPrintID);
        m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiItemIcon1, CShopManager.GetIconPath(m_Data.TargetItemID), m_PhotoSize1);
        m_uiItemName1.text = CShopConfig.GetInstance().GetName(CFragmentManager.GetInstance().SelectedPrintID + 10);
        // Both material cells receive the formula's first fragment and the callback that opens the
        // material-get page.
        m_MaterialLeft.SetData(m_Data.GetFragmentByIndex(0), OnGetMaterialProc);

        m_MaterialRight.SetData(m_Data.GetFragmentByIndex(0), OnGetMaterialProc);
    }

    /// <summary>
    /// Callback handed to the material cells; it opens the page that uiMaterialGet drives.
    /// </summary>
    private void OnGetMaterialProc()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MaterialGet);
    }
    /// <summary>
    /// Dispatches on the clicked object's name; a null or unnamed object is ignored.
    /// </summary>
    void OnButtonClickProc(GameObject destObj)
    {
        if (null == destObj || string.IsNullOrEmpty(destObj.name))
        {
            return;
        }

        switch (destObj.name)
        {
            case "btnCompose":
                // Requests updateCount conversions into the target ID, the selected ID plus 10.
                CFragmentManager.GetInstance().RequestCompose(CFragmentManager.GetInstance().SelectedPrintID + 10, updateCount);
                break;
            case "btnAdd":
                CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedPrintID + 10, 2);
                break;
            case "btnReduce":
                CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedPrintID + 10, 1);
                break;
            case "btnMax":
                // Shows the largest multiple of the unit cost that does not exceed the owned
                // amount. For example, 20 owned with a cost of 3 gives 20 / 3 = 6, times 3 = 18,
                // so "18/20". The right label updates later through the FragmentUpdateCount check
                // in Update.
                m_Data = CFragmentManager.GetInstance().GetMaterialFormula(CFragmentManager.GetInstance().SelectedPrintID);
                if (null != m_Data)
                {
                    m_NewConfigID = CFragmentManager.GetInstance().SelectedPrintID + 10;
                    CFormula formulaTmp = CFragmentManager.GetInstance().GetFormula(m_NewConfigID, false);
                    m_UnitCount = formulaTmp.GetNeedCountByIndex(0);
                    CFragmentManager.GetInstance().SetUpdateMaterialCount(CFragmentManager.GetInstance().SelectedPrintID + 10, 3);
                    m_materialLeftCount.text = (CPropManager.GetInstance().GetPropAmount(CFragmentManager.GetInstance().SelectedPrintID) / m_UnitCount * m_UnitCount) + "/" + CPropManager.GetInstance().GetPropAmount(CFragmentManager.GetInstance().SelectedPrintID);
                }
                break;
        }
    }
}
