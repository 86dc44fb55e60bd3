/*
 * Shows one jewel type in a handbook list and keeps its name label and icon in step with the
 * shared handbook selection. OnPageInit binds the child labels, icon and active/inactive roots
 * once, and InitUi then assigns the type and shows the jewel at index 0 for it. Update polls every
 * frame: it retries the icon load and, while this type is the selected HandBookJewelType, follows
 * changes to HandBookJewelId. OnActive writes this type and its top-level jewel into the shared
 * manager and pushes that jewel to the workshop model's effect. OnDisactive puts the item back to
 * its index-0 jewel.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

/// <summary>
/// ui for jewel handbook item
/// </summary>
public class uiJewelItem : MonoBehaviour
{
    /// <summary>
    /// label for disactive
    /// </summary>
    UILabel label1;

    /// <summary>
    /// label for active
    /// </summary>
    UILabel label2;

    /// <summary>
    /// Parent of the active-state visuals; shown by OnActive and hidden by OnPageInit and
    /// OnDisactive, always opposite to m_disActiveRoot.
    /// </summary>
    private Transform m_activeRoot;
    private Transform m_disActiveRoot;
    private UITexture m_icon;
    /// <summary>
    /// Jewel type, or -1 until InitUi runs; Update ignores the shared selection while it is -1.
    /// </summary>
    private int type;
    /// <summary>
    /// Jewel whose name and icon are shown, or -1 when none has been resolved.
    /// </summary>
    private int jewelId;
    /// <summary>
    /// Icon scale captured once at init and passed to every SetTextureIcon call.
    /// </summary>
    private Vector3 oriSize;

    /// <summary>
    /// is page inited
    /// </summary>
    private bool isPageInit;

    /// <summary>
    /// is icon loaded
    /// </summary>
    private bool isLoading = false;

    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            label1 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/disactive/label");
            label2 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/active/label");
            m_activeRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/active");
            m_disActiveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/disactive");
            m_icon = CMiscHelp.GetChildComponent<UITexture>(transform, "root/icon");

            if(m_icon != null)
            {
                oriSize = m_icon.transform.localScale;
            }

            CMiscHelp.SetActive(m_activeRoot, false);
            CMiscHelp.SetActive(m_disActiveRoot, true);

            // Set to true so Update makes no icon load attempt before InitUi has given a jewelId.
            isLoading = true;
            jewelId = -1;
            type = -1;
        }
    }

    // Use this for initialization
    void Start()
    {
        OnPageInit ();
    }

    /// <summary>
    /// init this item
    /// </summary>
    /// <param name="i">type</param>
    public void InitUi(int i)
    {
        type = i;
        // Clearing the flag makes the next Update load this jewel's icon.
        isLoading = false;

        // Index 0 is the first jewel of the type. If no data comes back, jewelId keeps its
        // previous value, which is -1 on a fresh item.
        JewelData data = MagicWorkShopConfig.GetInstance().GetJewelEffectByTypeAndIndex(type, 0);
        if (data != null)
        {
            jewelId = data.JewelId;
        }

        if (label1 != null)
            label1.text = CShopConfig.GetInstance().GetName(jewelId);
        if (label2 != null)
            label2.text = CShopConfig.GetInstance().GetName(jewelId);

    }

    void Update()
    {
        if(!isLoading)
        {
            // SetTextureIcon's result is stored as the flag, so a failed load is tried again on
            // the next frame until it returns true.
            isLoading = CMiscHelp.SetTextureIcon(m_icon, CShopManager.GetIconPath(jewelId), oriSize);
        }

        int currentType = MagicWorkShopMainManager.GetInstance().HandBookJewelType.Data;
        if(currentType == type && type != -1)
        {
            int currentId = MagicWorkShopMainManager.GetInstance().HandBookJewelId.Data;
            // Follows the shared id only after this item has a real jewel. For example, if type 3
            // is selected and a level item sets HandBookJewelId to another jewel of type 3, the
            // labels change and the icon reloads on the next frame.
            if (jewelId != -1 && jewelId != currentId)
            {
                jewelId = currentId;
                isLoading = false;

                if (label1 != null)
                    label1.text = CShopConfig.GetInstance().GetName(currentId);
                if (label2 != null)
                    label2.text = CShopConfig.GetInstance().GetName(currentId);
            }
        }
    }

    public void OnClick()
    {
    }

    void OnActive()
    {
        // set current jewel type
        MagicWorkShopMainManager.GetInstance().HandBookJewelType.Data = type;

        // The level count comes from config and defaults to 8. Index maxLevel-1 (7 by default)
        // picks the highest-level jewel of this type.
        int maxLevel = CMiscConfig.GetInstance().GetInt("JewelLevelNum", 8);
        JewelData jewelData = MagicWorkShopConfig.GetInstance().GetJewelEffectByTypeAndIndex(type, maxLevel-1);
        // set to current jewelId
        if (jewelData != null)
        {
            MagicWorkShopMainManager.GetInstance().HandBookJewelId.Data = jewelData.JewelId;

            //set up player's jewel logic
            List<CRoleModelItem_JwelData> jewelDataList = new List<CRoleModelItem_JwelData>();
            List<int> categoryList = MagicWorkShopConfig.GetInstance().GetCategoryList();
            // Builds exactly four entries with the same jewel. If the category list has fewer than
            // four items, the extra entries keep their default m_catogroy.
            for (int i = 0; i < 4; i++ )
            {
                CRoleModelItem_JwelData newData = new CRoleModelItem_JwelData();
                newData.m_jewelId = jewelData.JewelId;
                if(categoryList.Count > i)
                {
                    newData.m_catogroy = categoryList[i];
                }
                jewelDataList.Add(newData);
            }

            ISceneRole role = MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel();
            if (role.GetRoleEffect() != null)
            {
                role.GetRoleEffect().FlushJwel(jewelDataList);
            }
        }

        CMiscHelp.SetActive(m_activeRoot, true);
        CMiscHelp.SetActive(m_disActiveRoot, false);
    }

    public void OnDisactive()
    {
        // Forces the icon to reload, because jewelId may be changed back below.
        isLoading = false;
        JewelData data = MagicWorkShopConfig.GetInstance().GetJewelEffectByTypeAndIndex(type, 0);
        if (data != null)
        {
            // If no index-0 data exists, jewelId and the labels keep whatever was last shown.
            jewelId = data.JewelId;
            isLoading = false;

            if (label1 != null)
                label1.text = CShopConfig.GetInstance().GetName(jewelId);
            if (label2 != null)
                label2.text = CShopConfig.GetInstance().GetName(jewelId);
        }
        
        CMiscHelp.SetActive(m_activeRoot, false);
        CMiscHelp.SetActive(m_disActiveRoot, true);
    }
}
