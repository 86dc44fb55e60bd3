/*
 * Drives the fragment decompose page: a sorted horizontal list of equipment and ornaments, a
 * preview of the selected item with any embedded gem, and up to two product cells from the
 * decompose formula. State is shared through the CFragmentManager singleton. SelectedEquipID picks
 * the previewed item, while SelectedEquipBarID picks the formula and the single item sent for
 * decomposition. Update polls the selection and the IsDecomposeFormulaReceived and
 * IsNeedRefreshAll flags, and SetEquipListData also builds ItemList, the candidates for the batch
 * decompose button. Both decompose buttons open a confirm box and disable the list, which the
 * box's callback re-enables after any requests are sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiFragmentDecompose : MonoBehaviour
{
   
    private UITexture m_uiItemIcon;
    private UILabel m_uiItemName;
    private UISprite m_uiItemQuality;
    private uiStarCount m_uiItemStar;
    /// <summary>
    /// Product cells product_0 and product_1, each filled with a fragment and its need count.
    /// </summary>
    private uiDecomposeMaterialCell m_uiMaterial_0;
    private uiDecomposeMaterialCell m_uiMaterial_1;
    /// <summary>
    /// Equipment list; its rows are sized and filled by SetEquipListData in sorted order.
    /// </summary>
    private DMListView m_uiDecomposeItemList;

    private bool isPageInit;
    private UISprite m_MaterialIcon1;
    /// <summary>
    /// Texture for the gem embedded in the selected item; shown only when that item's EmbedGemId is
    /// non-zero.
    /// </summary>
    private UITexture jewelTag;
    /// <summary>
    /// Level of that gem, taken from the jewel config.
    /// </summary>
    private UILabel m_Level;

    /// <summary>
    /// Candidates for the batch decompose, rebuilt by SetEquipListData. An item qualifies when its
    /// quality is DEFAULT, USUAL or RARE, its validation is from 1 to 7, and its part is in the
    /// fixed part list.
    /// </summary>
    private List<CItemData> ItemList;
    /// <summary>
    /// Part ID of the item being checked; overwritten for each item in both filter loops.
    /// </summary>
    private int clothType;
    /// <summary>
    /// Count of items that fail the batch criteria; reset and recomputed on each batch-button
    /// click.
    /// </summary>
    int index;
    /// <summary>
    /// Looks up the child widgets by path, then sets up the star widget, ItemList and the list
    /// direction; isPageInit limits this to one run.
    /// </summary>
    public void OnPageInit()
    {
        if (false == isPageInit)
        {
            isPageInit = true;

            #region Initialize
            m_uiItemIcon = transform.Find("subWnd_Main/equipInfo/icon").GetComponent<UITexture>();
            m_uiItemName = transform.Find("subWnd_Main/equipInfo/name").GetComponent<UILabel>();
            m_uiItemQuality = transform.Find("subWnd_Main/equipInfo/frame").GetComponent<UISprite>();
            m_uiItemStar = transform.Find("subWnd_Main/equipInfo/starRoot").GetComponent<uiStarCount>();            
            m_uiMaterial_0 = transform.Find("subWnd_Main/product_0").GetComponent<uiDecomposeMaterialCell>();
            m_uiMaterial_1 = transform.Find("subWnd_Main/product_1").GetComponent<uiDecomposeMaterialCell>();
            m_uiDecomposeItemList = transform.Find("EquipItemList").GetComponent<DMListView>();
            m_MaterialIcon1 = CMiscHelp.GetChildComponent<UISprite>(transform, "subWnd_Main/equipInfo/icon 1");
            jewelTag = CMiscHelp.GetChildComponent<UITexture>(transform, "subWnd_Main/equipInfo/jewelTag");
            m_Level = CMiscHelp.GetChildComponent<UILabel>(transform, "subWnd_Main/equipInfo/level");

            List<string> expressions = new List<string>();
            expressions.Add("11");
            expressions.Add("8");
            expressions.Add("star1");
            // The strings configure uiStarCount; their meaning lies there.
            m_uiItemStar.OnPageInit(expressions);

            ItemList = new List<CItemData>();

            m_uiDecomposeItemList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);   
            #endregion
        }
    }

    /// <summary>
    /// Resets both selections and sets LastSelectedEquipID to -1, so the next Update sees 0 != -1
    /// and builds the preview once. The list itself is rebuilt immediately.
    /// </summary>
    public void OnPageShow()
    {
        CFragmentManager.GetInstance().SelectedEquipID = 0;
        CFragmentManager.GetInstance().LastSelectedEquipID = -1;
        CFragmentManager.GetInstance().SelectedEquipBarID = 0;
        SetEquipListData();
    }

    public void OnPageHide()
    {
    }    

    /// <summary>
    /// Works in two independent halves. The item preview is keyed by SelectedEquipID, and the
    /// product cells by the formula for SelectedEquipBarID, requested with true where the compose
    /// page passes false.
    /// </summary>
    private void SetMaterialData()
    {
        int selectedEquipID = CFragmentManager.GetInstance().SelectedEquipID;

        // An ID of 0 or less means no selection; the icon is then hidden and counted as ready, so
        // Update makes no retry.
        if (selectedEquipID > 0)
        {
            m_IsIconReady = false;
            CMiscHelp.SetActive(m_uiItemIcon, true);
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiItemIcon, CShopManager.GetIconPath(selectedEquipID), m_PhotoSize);
            m_uiItemName.text = CShopConfig.GetInstance().GetName(selectedEquipID);
            CItemData itemdata = CItemManager.GetInstance().GetItemByID(selectedEquipID);
            // The gem tag appears only when the item exists and its EmbedGemId property is
            // non-zero, which defaults to 0 when absent. The level text is set only when jewel
            // data is found; otherwise the label keeps its previous text.
            if (null != itemdata && 0 != itemdata.property.GetInt("EmbedGemId", 0))
            {
                // The gem icon is loaded each time this branch runs; jewelTagDone holds the last result.
                jewelTagDone = CMiscHelp.SetTextureIcon(jewelTag, CShopManager.GetIconPath(itemdata.property.GetInt("EmbedGemId", 0)), jewelTag.transform.localScale);
                JewelData jd = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(itemdata.property.GetInt("EmbedGemId", 0));
                if (jd != null)
                {
                    int m_level = jd.Level;
                    m_Level.text = m_level.ToString();
                }
                CMiscHelp.SetActive(m_Level, true);
                CMiscHelp.SetActive(jewelTag, true);
            }
            else
            {
                CMiscHelp.SetActive(m_Level, false);
                CMiscHelp.SetActive(jewelTag, false);
            } 

            // Without item data, the frame falls back to quality value 1 and the stars to 0.
            m_uiItemQuality.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName((ItemQuality)(itemdata != null ? (int)itemdata.quality : 1));
            m_uiItemStar.SetData(itemdata != null ? itemdata.fashionStarValue : 0);
        }
        else
        {
            m_IsIconReady = true;
            CMiscHelp.SetActive(m_uiItemIcon, false);
            m_uiItemName.text = CTextHelp.GetInstance().GetText("DecomposeItemName");
            m_uiItemQuality.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(ItemQuality.DEFAULT);
            m_uiItemStar.SetData(0);
        }


        // set receive data
        m_Data = CFragmentManager.GetInstance().GetFormula(CFragmentManager.GetInstance().SelectedEquipBarID, true);
        // The formula stored in m_Data also gates the icon retry in Update.
        if (null == m_Data)
        {
            m_uiMaterial_0.SetData(null, 0);
            m_uiMaterial_1.SetData(null, 0);
        }
        else
        {
            // need material left count
            int needMaterialLeftCount = m_Data.FragmentCount;
            // A count of 0 or less clears both product cells, 1 fills product_0 only, and 2 or
            // more fills both from indexes 0 and 1. Fragments past index 1 are not shown.
            if (needMaterialLeftCount <= 0)
            {
                m_uiMaterial_0.SetData(null, 0);
                m_uiMaterial_1.SetData(null, 0);
            }
            else if (needMaterialLeftCount == 1)
            {
                m_uiMaterial_0.SetData(m_Data.GetFragmentByIndex(0), m_Data.GetNeedCountByIndex(0));
                m_uiMaterial_1.SetData(null, 0);
            }
            else if (needMaterialLeftCount >= 2)
            {
                m_uiMaterial_0.SetData(m_Data.GetFragmentByIndex(0), m_Data.GetNeedCountByIndex(0));
                m_uiMaterial_1.SetData(m_Data.GetFragmentByIndex(1), m_Data.GetNeedCountByIndex(1));
            }
        }
    }

    /// <summary>
    /// Merges the EquipAll and EquipOrnament item lists into one array that drives both the list
    /// rows and ItemList; a null list adds nothing.
    /// </summary>
    private void SetEquipListData()
    {
        //获取所有装备、配饰信息
        List<CItemData> item_EquipAllArray = CItemManager.GetInstance().GetItems(enumShopClothingType.EquipAll);
        List<CItemData> item_EquipOrnamentList = CItemManager.GetInstance().GetItems(enumShopClothingType.EquipOrnament);
        List<CItemData> item_EquipArray = new List<CItemData>();
        if (null != item_EquipAllArray)
            for (int i = 0, icount = item_EquipAllArray.Count; i < icount; ++i)
            {
                item_EquipArray.Add(item_EquipAllArray[i]);
            }
        if (null != item_EquipOrnamentList)
            for (int i = 0, icount = item_EquipOrnamentList.Count; i < icount; ++i)
            {
                item_EquipArray.Add(item_EquipOrnamentList[i]);
            }

        // With nothing to show, all rows are deleted and the method returns before ItemList is
        // touched.
        if (item_EquipArray.Count == 0)
        {
            m_uiDecomposeItemList.DeleteAll();
            return;
        }

        // Ordered by validation first, then buyTime, then configID for ties; the first key is
        // passed with flag true and the others with false.
        item_EquipArray.Sort(_SortFunctor);

        m_uiDecomposeItemList.SetActive(-1);        
        int needItemCount = item_EquipArray.Count;
        int curItemCount = m_uiDecomposeItemList.GetCount();

        // The row count is adjusted to the item count, then every row is filled with the
        // current sorted items.
        if (curItemCount < needItemCount)
        {
            m_uiDecomposeItemList.Increase(needItemCount - curItemCount);
            for (int i = 0; i < needItemCount; ++i)
            {
                m_uiDecomposeItemList.GetChild(i).GetComponent<uiEquipListCell>().SetData(item_EquipArray[i]);
            }
        }
        else if (curItemCount > needItemCount)
        {
            m_uiDecomposeItemList.Remove(curItemCount - needItemCount);
            for (int i = 0; i < needItemCount; ++i)
            {
                m_uiDecomposeItemList.GetChild(i).GetComponent<uiEquipListCell>().SetData(item_EquipArray[i]);
            }
        }
        else
        {
            for (int i = 0; i < needItemCount; ++i)
            {
                m_uiDecomposeItemList.GetChild(i).GetComponent<uiEquipListCell>().SetData(item_EquipArray[i]);
            }
        }

        // ItemList is emptied and refilled from the sorted array, so it keeps the list's order.
        if (null != ItemList)
        {
            ItemList.Clear();
        }
        for ( int i = 0; i < item_EquipArray.Count; i++ )
        {            
            clothType = CItemManager.GetInstance().GetPartIDByClothConfigID(item_EquipArray[i].configID);
            if ( item_EquipArray[i].quality == ItemQuality.DEFAULT ||
                 item_EquipArray[i].quality == ItemQuality.USUAL ||
                 item_EquipArray[i].quality == ItemQuality.RARE )
            {

                // Worked case: a RARE ring with validation 3 is added. The same ring with
                // validation 0 or 8 is skipped, as is an item of any other quality.
                if (item_EquipArray[i].validation > 0 && item_EquipArray[i].validation <= 7)
                {
                    if (clothType == (int)enumClothType.Head
                        || clothType == (int)enumClothType.Chest
                        || clothType == (int)enumClothType.Belt
                        || clothType == (int)enumClothType.Wing
                        || clothType == (int)enumClothType.Bracelet
                        || clothType == (int)enumClothType.Earing
                        || clothType == (int)enumClothType.Trouser
                        || clothType == (int)enumClothType.Jewel
                        || clothType == (int)enumClothType.Neck
                        || clothType == (int)enumClothType.Shoe
                        || clothType == (int)enumClothType.Weapons
                        || clothType == (int)enumClothType.Ring
                        || clothType == (int)enumClothType.Moutain
                        || clothType == (int)enumClothType.Belt_th
                        || clothType == (int)enumClothType.Amulet
                        || clothType == (int)enumClothType.Book
                        || clothType == (int)enumClothType.Flag
                        || clothType == (int)enumClothType.Dance
                        || clothType == (int)enumClothType.Shield
                        || clothType == (int)enumClothType.Hair)
                    {
                        ItemList.Add(item_EquipArray[i]);
                    }
                }
            }           
        }   
    }

    /// <summary>
    /// Dispatches clicks by the object's name; a null or unnamed object is ignored.
    /// </summary>
    private void OnButtonClickProc(GameObject destObj)
    {
        if (null == destObj || string.IsNullOrEmpty(destObj.name))
        {
            return;
        }

        CItemData itemdata;
        string info;
        switch (destObj.name)
        {
            case "btnDecompose":
                {
                    // Requires a previewed item; with SelectedEquipID 0, a hint is shown and no
                    // box opens.
                    if (CFragmentManager.GetInstance().SelectedEquipID <= 0)
                    {
                        CMiscHelp.ShowMessageHint("workshop_select_equip_first", true);
                        return;
                    }
                    itemdata = CItemManager.GetInstance().GetItemByID(CFragmentManager.GetInstance().SelectedEquipID);
                    // The confirm text is formatted with the item's fashion star value, or with an
                    // empty string when no item data is found.
                    info = string.Format(CTextHelp.GetInstance().GetText("workshop_decompose_confirm_tip"), itemdata != null ? itemdata.fashionStarValue.ToString() : "");
                    CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, info, OnDecomposeComfirmCallback); 
                    // The list stays disabled until OnDecomposeComfirmCallback runs, and that
                    // callback re-enables it whether or not the player confirmed.
                    this.m_uiDecomposeItemList.enabled = false;

                }
                break;
            case "btnDecomposeSevenDaysClothes":
                {
                    // Counts the items that fail the batch criteria over a freshly merged list,
                    // not the array sorted in SetEquipListData.
                    index = 0;
                    List<CItemData> item_EquipAllArray = CItemManager.GetInstance().GetItems(enumShopClothingType.EquipAll);
                    List<CItemData> item_EquipOrnamentList = CItemManager.GetInstance().GetItems(enumShopClothingType.EquipOrnament);
                    List<CItemData> item_EquipArray = new List<CItemData>();
                    if (null != item_EquipAllArray)
                        for (int i = 0, icount = item_EquipAllArray.Count; i < icount; ++i)
                        {
                            item_EquipArray.Add(item_EquipAllArray[i]);
                        }
                    if (null != item_EquipOrnamentList)
                        for (int i = 0, icount = item_EquipOrnamentList.Count; i < icount; ++i)
                        {
                            item_EquipArray.Add(item_EquipOrnamentList[i]);
                        }
                    for ( int i = 0; i < item_EquipArray.Count;i++)
                    {                       
                        clothType = CItemManager.GetInstance().GetPartIDByClothConfigID(item_EquipArray[i].configID);
                        // Because && binds tighter than ||, the three quality tests form one
                        // group. An item counts when its quality is outside DEFAULT, USUAL and
                        // RARE, when its validation is above 7, or when its part is not in the
                        // list.
                        if ( item_EquipArray[i].quality != ItemQuality.DEFAULT &&
                            item_EquipArray[i].quality != ItemQuality.USUAL &&
                            item_EquipArray[i].quality != ItemQuality.RARE   ||
                            item_EquipArray[i].validation > 7 ||
                            (clothType != (int)enumClothType.Head
                        && clothType != (int)enumClothType.Chest
                        && clothType != (int)enumClothType.Belt
                        && clothType != (int)enumClothType.Wing
                        && clothType != (int)enumClothType.Bracelet
                        && clothType != (int)enumClothType.Earing
                        && clothType != (int)enumClothType.Trouser
                        && clothType != (int)enumClothType.Jewel
                        && clothType != (int)enumClothType.Neck
                        && clothType != (int)enumClothType.Shoe
                        && clothType != (int)enumClothType.Weapons
                        && clothType != (int)enumClothType.Ring
                        && clothType != (int)enumClothType.Moutain
                        && clothType != (int)enumClothType.Belt_th
                        && clothType != (int)enumClothType.Amulet
                        && clothType != (int)enumClothType.Book
                        && clothType != (int)enumClothType.Flag
                        && clothType != (int)enumClothType.Dance
                        && clothType != (int)enumClothType.Shield
                        && clothType != (int)enumClothType.Hair))
                        {
                            index += 1;
                        }
                    }

                    // The hint is shown when every item failed or when ItemList is empty; ItemList
                    // comes from the last SetEquipListData run.
                    if ( index == item_EquipArray.Count || ItemList.Count == 0 )
                    {
                        CMiscHelp.ShowMessageHint("workshop_no_seven_days_decompose_tip", true);
                        return;
                    }
                    string info2 = CTextHelp.GetInstance().GetText("workshop_decompose_seven_days_ornament_tip");
                    CItemData item = CItemManager.GetInstance().GetItemByID(ItemList[0].configID);
                    CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, info2, OnDecomposeSevenDaysClothesConfirmCallback); 
                    this.m_uiDecomposeItemList.enabled = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts true, before any gem icon has been requested.
    /// </summary>
    private bool jewelTagDone = true;
    /// <summary>
    /// On confirm, requests decomposition of SelectedEquipBarID, the same ID that selected the
    /// formula in SetMaterialData. The list is re-enabled in either case.
    /// </summary>
    private void OnDecomposeComfirmCallback(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            CFragmentManager.GetInstance().RequestDecompose(CFragmentManager.GetInstance().SelectedEquipBarID);
        }
        this.m_uiDecomposeItemList.enabled = true;
    }

    /// <summary>
    /// On confirm, sends one decompose request per ItemList entry, using its serverID, in list
    /// order; the list is re-enabled either way.
    /// </summary>
    private void OnDecomposeSevenDaysClothesConfirmCallback(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                CFragmentManager.GetInstance().RequestDecompose(ItemList[i].serverID);
            }
        }    
        this.m_uiDecomposeItemList.enabled = true;
    }

    /// <summary>
    /// Comparison for List.Sort over three long keys taken from each item, compared in order by
    /// CSortTemplete.SortFunctor3.
    /// </summary>
    private int _SortFunctor(CItemData lth, CItemData rth)
    {
        long l1 = lth.validation;
        long l2 = rth.validation;
        long l3 = lth.buyTime;
        long l4 = rth.buyTime;
        long l5 = lth.configID;
        long l6 = rth.configID;

        return CSortTemplete.SortFunctor3(new SortKeyInfo<long>(l1, l2, true),
            new SortKeyInfo<long>(l3, l4, false),
            new SortKeyInfo<long>(l5, l6, false));
    }

    /// <summary>
    /// Scale saved in Awake and used whenever the item icon texture is loaded.
    /// </summary>
    private Vector3 m_PhotoSize;
    private bool m_IsIconReady;
    /// <summary>
    /// Decompose formula for SelectedEquipBarID; null clears the product cells and stops icon
    /// retries.
    /// </summary>
    private CFormula m_Data;

    /// <summary>
    /// Stores the icon's scene scale as the target size for SetTextureIcon. It reads m_uiItemIcon,
    /// so OnPageInit must already have assigned it.
    /// </summary>
    private void Awake()
    {
        m_PhotoSize = m_uiItemIcon.transform.localScale;                      
    }

    /// <summary>
    /// Polls the shared manager state once per frame: selection change, formula arrival, full
    /// refresh, then icon retry.
    /// </summary>
    private void Update()
    {
        // select equip
        if (CFragmentManager.GetInstance().LastSelectedEquipID != CFragmentManager.GetInstance().SelectedEquipID)
        {
            CFragmentManager.GetInstance().LastSelectedEquipID = CFragmentManager.GetInstance().SelectedEquipID;
            SetMaterialData();
        }

        // received formula
        if (CFragmentManager.GetInstance().IsDecomposeFormulaReceived && CFragmentManager.GetInstance().SelectedEquipID > 0)
        {
            CFragmentManager.GetInstance().IsDecomposeFormulaReceived = false;
            SetMaterialData();
        }

        // received data reload
        if (CFragmentManager.GetInstance().IsNeedRefreshAll)
        {
            // The reset matches OnPageShow. LastSelectedEquipID stays -1 after this block, so the
            // next frame's selection check calls SetMaterialData again.
            CFragmentManager.GetInstance().IsNeedRefreshAll = false;
            CFragmentManager.GetInstance().SelectedEquipID = 0;
            CFragmentManager.GetInstance().LastSelectedEquipID = -1;
            CFragmentManager.GetInstance().SelectedEquipBarID = 0;
            SetEquipListData();
            SetMaterialData();
        }

        // The icon retry depends on m_Data, the formula, rather than on the selection; it reloads
        // the selected item's icon with the saved scale.
        if (m_Data != null)
        {    
            if (false == m_IsIconReady)
            {
                m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiItemIcon, 
                                CShopManager.GetIconPath(CFragmentManager.GetInstance().SelectedEquipID), 
                                m_PhotoSize);
            }                       
        }
    }

    private void OnClickItem()
    {
        // Opens the item preview for SelectedEquipID, the item shown in the preview panel.
        CShopManager.GetInstance().ItemPreview((int)CFragmentManager.GetInstance().SelectedEquipID);// 时装图鉴入口
    }
}
