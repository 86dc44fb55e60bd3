/*
 * Runs the item-choice page of the magic workshop for either clothing (MainType 2) or jewels (any
 * other MainType). On show, it sets up the category button list and restores the previously saved
 * server id as the current choice. Update, which is registered for per-frame calls, counts the
 * matching package items and rebuilds the list view only when the needed row count changes.
 * Confirm saves or clears the chosen id for cloth or jewel and reports the result through
 * GetCurCallBack. Close and Confirm both reset the temporary choice state in
 * MagicWorkShopMainManager.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

public class uiMagicWorkShopChooseItem : IMonoBase
{
    uiBtnList m_btnList;
    DMListView m_MagicItemList;
    /// <summary>
    /// Row count of the last generated list; Update compares against it to avoid rebuilding every
    /// frame.
    /// </summary>
    int currentSetRowNum;

    bool isPageInit;
    /// <summary>
    /// Extra filter arrays, built once, that are passed to GetTotalCount for flood and upgrade
    /// cloth selection.
    /// </summary>
    CDataArray cd_Flood;
    CDataArray cd_Upgrade;

    public override void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            currentSetRowNum = 0;
            m_btnList = CMiscHelp.GetChildComponent<uiBtnList>(transform, "buttonlist");

            BindBtnClk("uiRootMin/Closebutton", OnCloseBtn);
            BindBtnClk("uiRootMin/Surebutton", OnConfirmBtn);

            m_MagicItemList = CMiscHelp.GetChildComponent<DMListView>(transform, "PanelListView");
            m_MagicItemList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            // Registers this page for frame updates, so Update runs every frame and not only when
            // ChangeHandler calls it.
            CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);

            cd_Flood = new CDataArray();
            cd_Flood.Push(999);

            cd_Upgrade = new CDataArray();
            cd_Upgrade.Push(999);
            cd_Upgrade.Push(1);

        }
    }

    public override void OnPageShow()
    {
        if (m_btnList != null)
        {
            CMiscHelp.SetAvatarVisible(false);
            m_btnList.OnUpdataRoleSex(IHelp.GetMainRole().GetSex());
            m_btnList.OnPageInit();
            m_btnList.OnSetMainType(CMyPackageManager.GetInstance().MainType);
            m_btnList.SetChangedHandle(ChangeHandler);
            m_btnList.OnPageShow();

            // The category buttons are hidden when a sub-type is already fixed, unless cloth is
            // being chosen.
            if (CMyPackageManager.GetInstance().SubType != 0 && !MagicWorkShopMainManager.GetInstance().isChooseCloth)
            {
                CMiscHelp.SetActive(m_btnList, false);
            }

            if (CMyPackageManager.GetInstance().MainType == 2)
            {
                // A saved id of -1 means nothing is saved, so the current choice is left as it is.
                if(MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID != -1)
                {
                    MagicWorkShopMainManager.GetInstance().GetCurrentServerID = MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID;
                }
                
            }
            else
            {
                if (MagicWorkShopMainManager.GetInstance().CurrentSavedJewelServerID != -1)
                {
                    MagicWorkShopMainManager.GetInstance().GetCurrentServerID = MagicWorkShopMainManager.GetInstance().CurrentSavedJewelServerID;
                }
            }
        }
    }

    void ChangeHandler(int nPageIndex, bool bInit)
    {
        // Reselecting the current page is ignored, but an initial call (bInit) always resets the
        // list.
        if (!bInit && nPageIndex == CMyPackageManager.GetInstance().SubType)
            return;
        CMyPackageManager.GetInstance().SubType = nPageIndex;
        m_MagicItemList.DeleteAll();
        CMyPackageManager.GetInstance().ActiveItem = -1;
        // Called at once so the list is rebuilt in the same step, not on the next frame.
        Update();
    }


    public override void Update()
    {
        // A negative SubType means no category is chosen, so no list is built.
        if (0 > CMyPackageManager.GetInstance().SubType)
            return;
        int nCount = 0;
        
        // When the cloth choose type is neither flood nor upgrade, nCount stays 0.
        if (CMyPackageManager.GetInstance().MainType == 2)
        {
            //服饰类
            if (MagicWorkShopMainManager.GetInstance().CurrenChooseClothType == ChooseClothType.chooseFloodCloth)
                nCount = CMyPackageManager.GetInstance().GetTotalCount(CMyPackageManager.GetInstance().MainType, CMyPackageManager.GetInstance().SubType, MagicWorkShopMainManager.GetInstance().FiltrateItemData, cd_Flood);
            else if (MagicWorkShopMainManager.GetInstance().CurrenChooseClothType == ChooseClothType.chooseUpgradeCloth)
                nCount = CMyPackageManager.GetInstance().GetTotalCount(CMyPackageManager.GetInstance().MainType, CMyPackageManager.GetInstance().SubType, MagicWorkShopMainManager.GetInstance().FiltrateItemData, cd_Upgrade);
        }
        else
        {
            //宝石类
            nCount = CMyPackageManager.GetInstance().GetTotalCount(CMyPackageManager.GetInstance().MainType, CMyPackageManager.GetInstance().SubType, MagicWorkShopMainManager.GetInstance().FiltratePropData, null);
        }

        int nLen = m_MagicItemList.GetCount();
        // Three items per row, rounded up: 7 items give (6)/3+1 = 3 rows. With 0 items, C# integer
        // division gives (-1)/3 = 0, so one row is still generated.
        int nRowNum = (nCount - 1) / 3 + 1;
        // After ChangeHandler's DeleteAll the count is 0, which forces a rebuild even when the row
        // count is unchanged.
        if (currentSetRowNum == nRowNum && nLen > 0)
        {
            return;
        }
        m_MagicItemList.isCommonItemList = true;
        currentSetRowNum = nRowNum;
        m_MagicItemList.GenerateItemList(nRowNum);
    }

    public override void OnPageHide()
    {
        base.OnDestroy();
    }

    void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MagicWorkShopChooseItem);
       
        // Drops the unconfirmed choice. The avatar comes back only if a cloth choice was saved
        // earlier.
        RevertData();
        if (MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID != -1)
        {
            CMiscHelp.SetAvatarVisible(true);
        }
    }

    void OnConfirmBtn(GameObject go)
    {
        // -1 means nothing was picked. In that case the saved ids are cleared and the callback
        // gets false.
        if(MagicWorkShopMainManager.GetInstance().GetCurrentServerID != -1)
        {
            MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID = MagicWorkShopMainManager.GetInstance().GetCurrentServerID;

            MagicWorkShopMainManager.GetInstance().GetCurCallBack(true);

            if (CMyPackageManager.GetInstance().MainType == 2)
            {
                MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID = MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID;
            }
            else
            {
                MagicWorkShopMainManager.GetInstance().CurrentSavedJewelServerID = MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID;
            }
        }
        else 
        {
            MagicWorkShopMainManager.GetInstance().GetCurrentSavedServerID = -1;

            MagicWorkShopMainManager.GetInstance().GetCurCallBack(false);

            if (CMyPackageManager.GetInstance().MainType == 2)
            {
                // Clearing a cloth choice also clears the saved jewel id, but clearing a jewel
                // choice leaves the cloth id in place.
                MagicWorkShopMainManager.GetInstance().CurrentSavedClothServerID = -1;
                MagicWorkShopMainManager.GetInstance().CurrentSavedJewelServerID = -1;
            }
            else
            {
                MagicWorkShopMainManager.GetInstance().CurrentSavedJewelServerID = -1;
            }
            
        }
        RevertData();
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MagicWorkShopChooseItem);
    }

    void RevertData()
    {
        // Resets the temporary choice fields that OnPageShow and Update read, so the next opening
        // starts fresh.
        MagicWorkShopMainManager.GetInstance().GetCurrentServerID = -1;
        MagicWorkShopMainManager.GetInstance().isChooseCloth = false;
        MagicWorkShopMainManager.GetInstance().CurrenChooseClothType = ChooseClothType.None;
    }
}
