/*
 * Drives the fragment compose page. It shows a horizontal list of blueprint cells, a preview of
 * the selected formula's target item, up to two material cells and the compose fee. Selection and
 * refresh go through the CFragmentManager singleton: SelectedPrintID picks the formula, and Update
 * polls it each frame together with the IsComposeFormulaReceived and IsNeedRefreshAll flags.
 * Update clears each flag it handles, then calls SetMaterialData or SetPrintListData. Icon
 * textures that are not ready on the first try are retried from Update until SetTextureIcon
 * reports success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiFragmentCompose : MonoBehaviour
{
    private UITexture m_ClothingBeforeIcon;
    private uiStarCount m_ClothingFashinStar;
    private uiComposeMaterialCell m_MaterialLeft;
    private uiComposeMaterialCell m_MaterialRight;
    private UILabel m_ClothingAfterName;
    private UITexture m_ClothingAfterIcon;
    private UISprite m_ClothingQuality;
    private UILabel m_ComposeFee;
    private UISprite m_ComposeFeeType;
    /// <summary>
    /// Blueprint list; its rows are created, trimmed and filled by SetPrintListData.
    /// </summary>
    private DMListView m_BlueprintList;

    /// <summary>
    /// Guards OnPageInit so the child lookups and widget setup run once, even when it is called
    /// again after Awake.
    /// </summary>
    private bool isPageInit;
    /// <summary>
    /// Formula currently previewed; null when the selected print has no formula, which also stops
    /// the icon retries in Update.
    /// </summary>
    private CFormula m_Data;
    /// <summary>
    /// Target scale for the before icon texture, captured from the scene in Awake.
    /// </summary>
    private Vector3 m_PhotoSizeCBefore;
    /// <summary>
    /// False while the before icon texture still has to be loaded; Update retries until
    /// SetTextureIcon returns true.
    /// </summary>
    private bool m_IsIconReadyCBefore;
    private Vector3 m_PhotoSizeCAfter;
    private bool m_IsIconReadyCAfter;

    /// <summary>
    /// Looks up each child widget by its path under this transform, then configures the star widget
    /// and the list direction. If a path does not match the hierarchy, Find returns null and the
    /// chained GetComponent call throws.
    /// </summary>
    public void OnPageInit()
    {
        if (false == isPageInit)
        {
            isPageInit = true;

            #region Initialize
            m_ClothingBeforeIcon = transform.Find("subWnd_Main/top/clothing_before/icon").GetComponent<UITexture>();
            m_ClothingFashinStar = transform.Find("subWnd_Main/top/clothing_before/starRoot").GetComponent<uiStarCount>();
            m_MaterialLeft = transform.Find("subWnd_Main/top/MaterialLeft").GetComponent<uiComposeMaterialCell>();
            m_MaterialRight = transform.Find("subWnd_Main/top/MaterialRight").GetComponent<uiComposeMaterialCell>();
            m_ClothingAfterName = transform.Find("subWnd_Main/top/cothing_after/name").GetComponent<UILabel>();
            m_ClothingAfterIcon = transform.Find("subWnd_Main/top/cothing_after/icon").GetComponent<UITexture>();
            m_ClothingQuality = transform.Find("subWnd_Main/top/cothing_after/quality").GetComponent<UISprite>();
            m_BlueprintList = transform.Find("BlueprintList").GetComponent<DMListView>();
            m_ComposeFee = transform.Find("subWnd_Main/top/cothing_after/fee").GetComponent<UILabel>();
            m_ComposeFeeType = transform.Find("subWnd_Main/top/cothing_after/feeType").GetComponent<UISprite>();
            List<string> expressions = new List<string>();
            expressions.Add("1");
            expressions.Add("2");
            expressions.Add("star");
            // The three strings are handed to the star widget's own initialisation; their meaning
            // lies in uiStarCount.
            m_ClothingFashinStar.OnPageInit(expressions);
            m_BlueprintList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
            #endregion
        }
    }

    /// <summary>
    /// Resets the selection to print 0 and the last-seen ID to -1 so that they differ. The next
    /// Update then sees 0 != -1, copies 0 into LastSelectedPrintID and calls SetMaterialData once
    /// to build the preview.
    /// </summary>
    public void OnPageShow()
    {
        CFragmentManager.GetInstance().SelectedPrintID = 0;
        CFragmentManager.GetInstance().LastSelectedPrintID = -1;
        SetPrintListData();
    }

    public void OnPageHide()
    {
    }

    /// <summary>
    /// Fills the preview from the formula of SelectedPrintID. The formula is requested with false
    /// here, while the decompose page passes true.
    /// </summary>
    private void SetMaterialData()
    {
        m_Data = CFragmentManager.GetInstance().GetFormula(CFragmentManager.GetInstance().SelectedPrintID, false);

        if (m_Data == null)
        {
            // With nothing to load, both icons count as ready, so Update makes no retry. The panel
            // falls back to the default name, default quality and a fee of 0.
            m_IsIconReadyCBefore = true;
            m_IsIconReadyCAfter = true;
            CMiscHelp.SetActive(m_ClothingBeforeIcon, false);
            CMiscHelp.SetActive(m_ClothingFashinStar, false);
            m_MaterialLeft.SetData(null, null);
            m_MaterialRight.SetData(null, null);
            CMiscHelp.SetActive(m_ClothingAfterIcon.gameObject, false);
            m_ClothingAfterName.text = CFragmentManager.DefaultName;
            m_ClothingQuality.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(ItemQuality.DEFAULT);
            m_ComposeFee.text = "0";
            m_ComposeFee.color = Color.white;
        }
        else
        {
            // Cleared first so that a failed load below leaves the flags false for Update to
            // retry.
            m_IsIconReadyCBefore = false;
            m_IsIconReadyCAfter = false;
            // before image
            CMiscHelp.SetActive(m_ClothingBeforeIcon.gameObject, true);
            m_IsIconReadyCBefore = CMiscHelp.SetTextureIcon(m_ClothingBeforeIcon, CShopManager.GetIconPath(m_Data.TargetItemID), m_PhotoSizeCBefore);
            CMiscHelp.SetActive(m_ClothingFashinStar, true);
            m_ClothingFashinStar.SetData(CShopConfig.GetInstance().GetFashionStarValue(m_Data.TargetItemID));

            // need material left count
            int needMaterialLeftCount = m_Data.FragmentCount;
            // The material cells follow FragmentCount. A count of 0 or less clears both cells, 1
            // fills only the left cell, and 2 or more fills left and right from fragment indexes 0
            // and 1. Fragments past index 1 are not shown, and each filled cell gets
            // OnGetMaterialProc as its callback.
            if (needMaterialLeftCount <= 0)
            {
                m_MaterialLeft.SetData(null, null);
                m_MaterialRight.SetData(null, null);
            }
            else if (needMaterialLeftCount == 1)
            {
                m_MaterialLeft.SetData(m_Data.GetFragmentByIndex(0), new uiComposeMaterialCell.GetMaterialCallback(OnGetMaterialProc));
                m_MaterialRight.SetData(null, null);
            }
            else if (needMaterialLeftCount >= 2)
            {
                m_MaterialLeft.SetData(m_Data.GetFragmentByIndex(0), new uiComposeMaterialCell.GetMaterialCallback(OnGetMaterialProc));
                m_MaterialRight.SetData(m_Data.GetFragmentByIndex(1), new uiComposeMaterialCell.GetMaterialCallback(OnGetMaterialProc));
            }

            // after image
            CMiscHelp.SetActive(m_ClothingAfterIcon.gameObject, true);
            m_IsIconReadyCAfter = CMiscHelp.SetTextureIcon(m_ClothingAfterIcon, CShopManager.GetIconPath(m_Data.TargetItemID), m_PhotoSizeCAfter);

            // after name
            m_ClothingAfterName.text = CShopConfig.GetInstance().GetName(m_Data.TargetItemID);

            // after quality
            m_ClothingQuality.spriteName = CFragmentManager.GetInstance().SafeGetQualityResName(CShopConfig.GetInstance().GetQualityLevel(m_Data.TargetItemID));

            // after fee
            m_ComposeFee.text = m_Data.FeeCount.ToString();
            // The fee icon, and the holdings the fee is compared with, default to gold and switch
            // to diamond only when FeeType is DIAMOND. For example, a fee of 500 diamonds is
            // coloured by GetTextColor(500, current diamond count).
            m_ComposeFeeType.spriteName = "Gold";
            long curSelfFee = CurrencyGetManager.Gold.CurValue;
            if (enumCurrencyType.DIAMOND == m_Data.FeeType)
            {
                m_ComposeFeeType.spriteName = "icon_diamond";
                curSelfFee = CurrencyGetManager.Diamond.CurValue;
            }
            m_ComposeFee.color = CMiscHelp.GetTextColor((float)m_Data.FeeCount, (float)curSelfFee);
        }
    }

    /// <summary>
    /// Rebuilds the blueprint list from the workshop prop group, keeping only items whose configID
    /// divided by 10000 is 8. With integer division, 80012 passes while 90012 and 8001 do not.
    /// Returns without touching the list when the group is missing.
    /// </summary>
    private void SetPrintListData()
    {
        CPropGroup group = CPropManager.GetInstance().GetGroup(enumPropType.enumPropType_WorkShop);
        if (null == group)
        {
            return;
        }

        List<CPropItem> guideList = new List<CPropItem>();
        for (int i = 0, icount = group.GetCount(); i < icount; ++i)
        {
            CPropItem guideItem = CPropManager.GetInstance().GetPropItem(group.GetItemByIndex(i));
            if ((guideItem.configID / 10000) == 8)
            {
                guideList.Add(guideItem);
            }
        }

        // DeleteAll runs before the count is read, so curItemCount reflects the list after
        // deletion. Rows are then added for the shortfall and filled from guideList at the same
        // indexes.
        m_BlueprintList.DeleteAll();
        int needItemCount = guideList.Count;
        int curItemCount = m_BlueprintList.GetCount();
        if (curItemCount < needItemCount)
        {
            m_BlueprintList.Increase(needItemCount - curItemCount);
            for (int i = curItemCount; i < needItemCount; ++i)
            {
                m_BlueprintList.GetChild(i).GetComponent<uiBlueprintCell>().SetData(guideList[i]);
            }
        }
        else if (curItemCount > needItemCount)
        {
            // When the list holds more rows than needed, the extra rows are removed and the
            // remaining rows are filled from the group's items by index.
            m_BlueprintList.Remove(curItemCount - needItemCount);
            for (int i = 0; i < needItemCount; ++i)
            {
                CPropItem printItem = CPropManager.GetInstance().GetPropItem(group.GetItemByIndex(i));
                m_BlueprintList.GetChild(i).GetComponent<uiBlueprintCell>().SetData(printItem);
            }
        }
    }

    /// <summary>
    /// Handles clicks by the clicked object's name; a null or unnamed object is ignored.
    /// </summary>
    private void OnButtonClickProc(GameObject destObj)
    {
        if (null == destObj || string.IsNullOrEmpty(destObj.name))
        {
            return;
        }

        switch (destObj.name)
        {
            case "btnBuyMore":
                {
                    Camera uiCamera = IHelp.GetUICamera();
                    if (null != uiCamera)
                    {
                        // The shop target is sent as "<major>|<sub>", built from the two enum
                        // values cast to int. DontRequireReceiver lets the message go unhandled
                        // without error, and without a UI camera the case simply breaks.
                        string ret = ((int)enumMajorCategory.GEM_SUIT) + "|" + ((int)enumSubCategory.GEMSUIT);
                        uiCamera.SendMessage("OnClkToShopToSpecialType", ret, SendMessageOptions.DontRequireReceiver);
                        return;
                    }
                }
                break;

            case "btnCompose":
                {
                    // The compose request names SelectedPrintID as the print to compose.
                    CFragmentManager.GetInstance().RequestCompose(CFragmentManager.GetInstance().SelectedPrintID);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Callback given to the material cells; it opens the material-get page.
    /// </summary>
    private void OnGetMaterialProc()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MaterialGet);
    }

    /// <summary>
    /// Stores the icons' scene scale as the target size for textures loaded later. The icon fields
    /// are assigned here first through OnPageInit.
    /// </summary>
    private void Awake()
    {
        OnPageInit();
        m_PhotoSizeCBefore = m_ClothingBeforeIcon.transform.localScale;
        m_PhotoSizeCAfter = m_ClothingAfterIcon.transform.localScale;
    }

    /// <summary>
    /// Polls the shared manager state once per frame in a fixed order: selection change, formula
    /// arrival, full refresh, then icon retries.
    /// </summary>
    private void Update()
    {
        // select print
        if (CFragmentManager.GetInstance().LastSelectedPrintID != CFragmentManager.GetInstance().SelectedPrintID)
        {
            CFragmentManager.GetInstance().LastSelectedPrintID = CFragmentManager.GetInstance().SelectedPrintID;
            SetMaterialData();
        }

        // received formula
        if (CFragmentManager.GetInstance().IsComposeFormulaReceived)
        {
            CFragmentManager.GetInstance().IsComposeFormulaReceived = false;
            SetMaterialData();
        }

        // received data reload
        if (CFragmentManager.GetInstance().IsNeedRefreshAll)
        {
            // The flag is cleared first so it is handled once. The selection reset matches
            // OnPageShow, and the list is rebuilt before the preview. LastSelectedPrintID stays -1
            // after this block, so on the next frame the selection check calls SetMaterialData
            // again.
            CFragmentManager.GetInstance().IsNeedRefreshAll = false;
            CFragmentManager.GetInstance().SelectedPrintID = 0;
            CFragmentManager.GetInstance().LastSelectedPrintID = -1;
            SetPrintListData();
            SetMaterialData();
        }

        // Icon retries run only while a formula is loaded. Both icons use the target item's icon
        // path, each with its own saved scale.
        if (null != m_Data)
        {
            if (false == m_IsIconReadyCBefore)
            {
                m_IsIconReadyCBefore = CMiscHelp.SetTextureIcon(m_ClothingBeforeIcon, CShopManager.GetIconPath(m_Data.TargetItemID), m_PhotoSizeCBefore);
            }

            if (false == m_IsIconReadyCAfter)
            {
                m_IsIconReadyCAfter = CMiscHelp.SetTextureIcon(m_ClothingAfterIcon, CShopManager.GetIconPath(m_Data.TargetItemID), m_PhotoSizeCAfter);
            }
        }
    }

    private void OnClickItem()
    {
        // Opens the item preview for the formula's target item, so m_Data must be set.
        CShopManager.GetInstance().ItemPreview(m_Data.TargetItemID);// 时装图鉴入口
    }
}
