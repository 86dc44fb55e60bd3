/*
 * Shows one package entry as a cell in a workshop item chooser. OnPageInit caches child widgets by
 * path and the original icon scales, so it must run before SetItemDetail. SetItemDetail stores the
 * slot (main type, subtype, index), and OnInit looks the item up through the package manager with
 * a filter picked from the shared chooser mode. Update then runs every frame to refresh prop name
 * and amount, gem icon and level, validity text and the selection marker, and it rebuilds the cell
 * when the item in the slot changes. OnItemPress toggles the manager's shared current server id,
 * which every cell's Update compares against its own item.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;

public class uiMagicWorkShopChooseItemCell : MonoBehaviour
{
	Transform m_UIRoot;
	UILabel  name_Label;

	UILabel level_Label;

	UILabel amount_Label;

    UILabel leftday_Label;

	UISprite star;

	UILabel fashionLevel_Label;

	UITexture jewelTag;

	/// <summary>
	/// Set true once the gem icon loads, so the icon is not reloaded every frame.
	/// </summary>
	bool jewelTagDone = false;

	
	UITexture cloth;

    Transform SelectPic;


	int m_MainType;
    int m_SubType;
    int m_Index;
	int m_ConfigId;
    bool m_JewelTexureDone = false;
	/// <summary>
	/// Holds the SetTextureIcon result for the item icon; while it is false, OnInit and Update try
	/// the load again.
	/// </summary>
	bool m_ClothTextureDone = false;

    /// <summary>
    /// Null when the slot has no matching entry; Update then keeps the whole cell hidden.
    /// </summary>
    CItemBase info = null;

    /// <summary>
    /// Extra argument arrays for GetItemData, one per chooser mode; the upgrade array carries a
    /// second value, 1.
    /// </summary>
    CDataArray cd_Flood;
    CDataArray cd_Upgrade;

	/// <summary>
	/// Local scales taken before any icon is set, passed back to SetTextureIcon on every load.
	/// </summary>
	Vector3 orgClothScale;
	Vector3 orgJewelTagScale;

	public void OnPageInit()
	{
        m_UIRoot = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot");
        name_Label = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UILabel>(transform, "itemUIRoot/NR/name");
        level_Label = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UILabel>(transform, "itemUIRoot/NR/level");
        amount_Label = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UILabel>(transform, "itemUIRoot/NR/count");
        leftday_Label = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UILabel>(transform, "itemUIRoot/NR/leftday");
        star = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UISprite>(transform, "itemUIRoot/NR/start");
        fashionLevel_Label = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UILabel>(transform, "itemUIRoot/NR/labal 7");
        cloth = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UITexture>(transform, "itemUIRoot/WP/photo 2");
        SelectPic = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<Transform>(transform, "itemUIRoot/WP/photo 3");
        jewelTag = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UITexture>(transform, "itemUIRoot/NR/jewelTag");
        // Both arrays are built once here and reused for every lookup this cell makes.
        cd_Flood = new CDataArray();
        cd_Flood.Push(999);
        cd_Upgrade = new CDataArray();
        cd_Upgrade.Push(999);
        cd_Upgrade.Push(1);


	
		orgClothScale =  cloth.transform.localScale;
		orgJewelTagScale =jewelTag.transform.localScale;
	}

	
	public void OnPageShow()
	{
	}

    /// <summary>
    /// Clearing m_ClothTextureDone forces the item icon to reload for the new slot. jewelTagDone is
    /// cleared too, so the gem icon is reloaded for the new item.
    /// </summary>
    public void SetItemDetail(int mainType,  int subType, int index)
    {
        m_MainType = mainType;
        
        m_Index = index;
        m_SubType = subType;
        m_ClothTextureDone = false;
        jewelTagDone = false;
        OnInit();
    }

    private void OnInit()
    {
        // Main type 2 reads item data. If the chooser mode matches neither branch, info keeps
        // whatever the previous lookup left.
        if (2 == m_MainType)
        {
            if (MagicWorkShopMainManager.GetInstance().CurrenChooseClothType == ZaldaDor.Logic.ChooseClothType.chooseFloodCloth)
            {
                info = ZaldaDor.Logic.CMyPackageManager.GetInstance().GetItemData(
               m_MainType, m_SubType, m_Index,
               MagicWorkShopMainManager.GetInstance().FiltrateItemData, cd_Flood);
            }
            if (MagicWorkShopMainManager.GetInstance().CurrenChooseClothType == ZaldaDor.Logic.ChooseClothType.chooseUpgradeCloth)
            {
                info = ZaldaDor.Logic.CMyPackageManager.GetInstance().GetItemData(
                    m_MainType, m_SubType, m_Index,
                    MagicWorkShopMainManager.GetInstance().FiltrateItemData, cd_Upgrade);
            }
          
            
        }
        else
        {
            // Every other main type reads prop data with the prop filter and no extra array.
            info = ZaldaDor.Logic.CMyPackageManager.GetInstance().GetPropData(m_MainType, m_SubType, m_Index,
           MagicWorkShopMainManager.GetInstance().FiltratePropData, null);

        }
        

        if (null == info)
        {
            // The parent of itemUIRoot is hidden, so the whole cell disappears, not just its
            // contents.
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_UIRoot.parent.gameObject, false);
            return;
        }
        // Remembered so Update can tell when a different item now sits at this slot.
        m_ConfigId = info.configID;
        ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_UIRoot.parent.gameObject, true);
        if (false == m_ClothTextureDone)
        {
            m_ClothTextureDone = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(
            cloth, ZaldaDor.Logic.CShopManager.GetIconPath(m_ConfigId)
           , orgClothScale);
        }
        // A nonzero EmbedGemId shows the gem icon and its level. If the jewel config has no entry,
        // the level label keeps its earlier text.
        if (info.property.GetInt("EmbedGemId") != 0)
        {
            if (false == jewelTagDone)
            {
                jewelTagDone = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(
                jewelTag, ZaldaDor.Logic.CShopManager.GetIconPath(info.property.GetInt("EmbedGemId"))
               , orgJewelTagScale);
            }

            var data = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(info.property.GetInt("EmbedGemId"));
            if (data != null)
            {
                int level = data.Level;
                level_Label.text = level.ToString();

            }
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(level_Label, true);
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(jewelTag, true);
        }
        else
        {
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(jewelTag, false);
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(level_Label, false);
        }
       
        // Clothing gets its name from the shop config, and its validity text is set but hidden
        // here; Update shows it again on the next frame. Props start with an empty name, which
        // Update fills from the local prop data.
        if (ZaldaDor.Logic.CShopManager.IsClothing(m_ConfigId))
        {
            name_Label.text = CShopConfig.GetInstance().GetName(m_ConfigId);
            CMyPackageManager.GetInstance().SetValidationDesc(leftday_Label, info.validation);

            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(leftday_Label, false);
        }
        else
        {
            name_Label.text = "";
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(leftday_Label, true);
        }

        // Only main type 0 shows the fashion star value.
        if (0 == m_MainType)
        {
            FreshFashion(info.fashionStarValue);
        }

    }


    void Update()
    {
        if (null == info)
        {
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_UIRoot.parent.gameObject, false);
            return;
        }
        // The config id changed, for example after the package was re-sorted. SetItemDetail clears
        // both icon flags and runs the full lookup again.
        if (m_ConfigId != info.configID)
        {
            SetItemDetail(m_MainType, m_SubType, m_Index);
            return;
        }
        // Anything the shop manager does not count as clothing is handled as a prop.
        bool bIsProp = false;
        if (false == ZaldaDor.Logic.CShopManager.IsClothing(info.configID))
        {
            bIsProp = true;
        }
        if (bIsProp)
        {
            if (null != CPropManager.GetLocalProperty(info.configID))
            {
                name_Label.text = CPropManager.GetLocalProperty(info.configID).GetWideStr("name", " ");
            }

        }
		if (bIsProp)
		{
            // The amount comes from the live prop item found by server id, not from the cached
            // info.
            var propItem = CPropManager.GetInstance().GetPropItem(info.serverID);
            if (null != propItem && null != propItem.property)
			{
                int amount = propItem.property.GetInt("Amount");
				// A positive amount, for example 3, shows the localized "MaterialAmount" text
				// followed by 3. Zero or a negative amount leaves the label empty but still shown.
				if(amount > 0)
				{
                    amount_Label.text = ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("MaterialAmount") + amount;
				}
				else
				{
					amount_Label.text = "";
				}
				

                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(amount_Label, true);
            }
            // Props never show the remaining-days label.
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(leftday_Label, false);
        }
        else
        {
            if (info.property.GetInt("EmbedGemId") != 0)
            {
                if (false == jewelTagDone)
                {
                    jewelTagDone = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(
                    jewelTag, ZaldaDor.Logic.CShopManager.GetIconPath(info.property.GetInt("EmbedGemId"))
                   , orgJewelTagScale);
                }
                var jeweldata = MagicWorkShopConfig.GetInstance().GetJewelDataByJewId(info.property.GetInt("EmbedGemId"));
                if (jeweldata != null)
                {
                    int level = jeweldata.Level;
                    level_Label.text = level.ToString();
                }
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(level_Label, true);
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(jewelTag, true);
            }
            else
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(level_Label, false);
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(jewelTag, false);
            }
            // For clothing, the validity text is refreshed and shown every frame.
            CMyPackageManager.GetInstance().SetValidationDesc(leftday_Label, info.validation);
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(leftday_Label, true);
        }
        if (false == m_ClothTextureDone)
        {
            m_ClothTextureDone = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(
            cloth, ZaldaDor.Logic.CShopManager.GetIconPath(m_ConfigId)
           , orgClothScale);
        }
        // The marker is shown only while this item's server id equals the manager's current id, so
        // a selection made in another cell hides this one on its next frame.
        if (info.serverID != MagicWorkShopMainManager.GetInstance().GetCurrentServerID)
        {
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(SelectPic, false);
            
        }
        else
        {
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(SelectPic, true);
        }
    }

    /// <summary>
    /// Negative values leave the star and label as they were. Zero or more, for example 5, writes
    /// "5" and shows both.
    /// </summary>
    void FreshFashion(int fashion)
    {  
         if(0 <= fashion)
        {
            fashionLevel_Label.text = fashion.ToString();
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(star, true);
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(fashionLevel_Label, true);
        }      
    }
    /// <summary>
    /// Toggles the selection. Pressing an unselected item makes its server id current. Pressing the
    /// selected one sets the shared id to -1, so no cell's marker matches.
    /// </summary>
    void OnItemPress()
    {
        if(null == info)
        {
            return;
        }
       
       if (info.serverID != MagicWorkShopMainManager.GetInstance().GetCurrentServerID)
        {
                     
            MagicWorkShopMainManager.GetInstance().GetCurrentServerID = info.serverID; 
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(SelectPic, true);   
        }
        else
        {
            MagicWorkShopMainManager.GetInstance().GetCurrentServerID = -1;
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(SelectPic, false);
        }


    }


}
