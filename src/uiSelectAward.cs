/*
 * Lets the player pick one of a main task's choosable awards. The pick is held as CTaskManager's
 * current active selection index, with -1 meaning none. OnPageInit resets that index to -1.
 * SetSelList then turns the avatar on if needed, fills one cell per award and preselects index 0.
 * Cells report clicks to SetSelAwardId, which unchecks the previous cell and stores the new index.
 * OnClkOk claims the award of the active main task and then closes the window, which also turns
 * the avatar off.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;


public class uiSelectAward : MonoBehaviour
{
    private DMListView dm_CanSel;
    private UILabel m_Title;

    private List<CTaskAwardUnit> m_CanSelList;

    #region 类PAGE
    public void OnPageInit()
    {
        dm_CanSel = transform.Find("uiRootMin/lightRoot/content").GetComponent<DMListView>();
        m_Title = transform.Find("uiRootMin/uiRoot/Title/title").GetComponent<UILabel>();

        m_Title.text = CTextHelp.GetInstance().GetText("Select_Award");

        CTaskManager.GetInstance().SetCurrentActiveSelIndex(-1);

        dm_CanSel.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
    }

    void Start()
    {
        // A SuitId above 0 dresses the main role in that suit. A value of 0, or no value, leaves
        // the role as it is.
        int iSuitId = IHelp.GetMainRole().GetNetProperty().GetInt("SuitId", 0);
        if (iSuitId > 0)
        {
            IHelp.GetMainRole().WearSuit(iSuitId);
        }
    }
    #endregion

    #region 数据交互逻辑
    public void SetSelList(List<CTaskAwardUnit> canSelList)
    {
        // Only when the avatar is off: it is turned on, set to the main role's own user ID, and
        // its sub-models are resumed.
        if (!shopModel.GetInstance().IfAvatarEnable())
        {
            shopModel.GetInstance().SetAvatarEnable(true);
            shopModel.GetInstance().SetShowAvatarTarget(IHelp.GetMainRole().GetUserId());
            shopModel.GetInstance().GetCurShopModel().ResumeSubModels();
        }

        m_CanSelList = canSelList;
        // One cell per award. An empty list gives no cells and leaves the selection at -1.
        dm_CanSel.SetCount(canSelList.Count);
        for (int i = 0; i < canSelList.Count; ++i)
        {
            uiSelAwardCell pSelAwardCell = dm_CanSel.GetChild(i).GetComponent<uiSelAwardCell>();
            if (null == pSelAwardCell)
            {
                continue;
            }

            pSelAwardCell.gameObject.SetActive(true);
            pSelAwardCell.SetAwardInit(canSelList[i], i);
            if (i == 0)
            {
                pSelAwardCell.SetCheckState(true);
                CTaskManager.GetInstance().SetCurrentActiveSelIndex(0);
            }
        }
    }

    public void SetSelAwardId(int id)
    {
        int oldActiveIndex = CTaskManager.GetInstance().GetCurrentActiveSelIndex();
        // Clicking the already selected index changes nothing.
        if (oldActiveIndex == id)
        {
            return;
        }

        if (oldActiveIndex != -1 && dm_CanSel != null && dm_CanSel.GetCount() > 0 && dm_CanSel.GetCount() > id)
        {
            // Clears the previous cell's highlight before the new index is stored.
            dm_CanSel.GetChild(oldActiveIndex).GetComponent<uiSelAwardCell>().SetCheckState(false);
        }
        CTaskManager.GetInstance().SetCurrentActiveSelIndex(id);
    }
    #endregion

    #region 控件响应
    void OnClkOk()
    {
        CTaskItem pItem = CTaskManager.GetInstance().FindTaskItemByIndex(enumTaskType.enumTaskType_Main, GetActiveMainIndex());
        if (pItem != null)
        {
            int iSelIndex = CTaskManager.GetInstance().GetCurrentActiveSelIndex();
            // With selection index 2, the claim sends m_CanSelList[2].AwardID. With no list or no
            // selection, it sends 0.
            if (null != m_CanSelList && iSelIndex != -1)
            {
                pItem.DoGetAward(m_CanSelList[iSelIndex].AwardID);
            }
            else
            {
                pItem.DoGetAward(0);
            }
        }
        // Closes even when no active main task is found.
        OnClkClose();
    }
    #endregion

    private int GetActiveMainIndex()
    {
        return CTaskManager.GetInstance().GetActiveMainIndex();
    }

    void OnClkClose()
    {
        shopModel.GetInstance().SetAvatarEnable(false);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_TaskRewardChoose);
    }

}
