/*
 * Popup listing the stages that contain the selected fragment, offering two routes: the
 * material-upgrade page, allowed only when the material's level is above 1, or the Workshop
 * window's Decompose tab. OnPageInit binds the widgets once and fills the two button labels with
 * localized text; OnPageShow fills the vertical stage list.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;

public class uiMaterialGet : MonoBehaviour
{
    private UILabel m_GoDecomposeUILabel;
    private UILabel m_GoUpdateUILabel;
    private DMListView m_MaterialStageList;
    private bool m_isPageInit = false;

    public void OnPageInit()
    {
        if (m_isPageInit)
        {
            return;
        }
        m_isPageInit = true;

        m_GoDecomposeUILabel = transform.Find("main/uiRootMin/goDecompose/txt01").GetComponent<UILabel>();
        m_GoUpdateUILabel = transform.Find("main/uiRootMin/goUpdate/txt01").GetComponent<UILabel>();
        m_MaterialStageList = transform.Find("MaterialStageList").GetComponent<DMListView>();
        m_MaterialStageList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        m_GoDecomposeUILabel.text = CTextHelp.GetInstance().GetText("Wnd_WorkShop_acquisitionPanel_goDecomposetxt");
        m_GoUpdateUILabel.text = CTextHelp.GetInstance().GetText("Wnd_WorkShop_acquisitionPanel_goUpdatetxt");
    }

    /// <summary>
    /// A null stage list leaves the list as it was. Otherwise SetCount sizes the list to the stage
    /// count, and each row receives its stage ID.
    /// </summary>
    public void OnPageShow()
    {
        List<int> stageList = CPveAwardManager.GetInstance().GetStageContainMaterial(CFragmentManager.GetInstance().SelectedFragmentID);
        if (null == stageList)
        {
            return;
        }

        // SetData
        int instanceCount = stageList.Count;
        m_MaterialStageList.SetCount(instanceCount);
        for (int i = 0; i < instanceCount; ++i)
        {
            int stageTmp = stageList[i];
            m_MaterialStageList.GetChild(i).GetComponent<uiMaterialStageCell>().SetData(stageTmp);
        }
    }
    void OnButtonClickProc(GameObject destObj)
    {
        if (null == destObj || string.IsNullOrEmpty(destObj.name))
        {
            return;
        }

        switch (destObj.name)
        {
            case "btnCloseGetMore":
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MaterialGet);
                break;
            case "btnGoUpdate":
                // The level is read as a string with a default, then parsed with a fallback of 0.
                // A level of 0 or 1 shows a hint and keeps the popup open instead of opening the
                // upgrade page.
                CDataProperty propLocalInfoMaterial = CPropManager.GetLocalProperty(CFragmentManager.GetInstance().SelectedFragmentID);
                string materialLevelStr = (null != propLocalInfoMaterial) ? propLocalInfoMaterial.GetWideStr("level", CFragmentManager.DefaultMaterialLevel) : CFragmentManager.DefaultMaterialLevel;
                if (CMiscHelp.ToInt(materialLevelStr, 0) <= 1)
                {
                    CMiscHelp.ShowMessageHint("workshop_material_update_lower_level", true);
                    return;
                }
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MaterialUpdate);
                break;
            case "btnGoDecompose":
                // Closes this popup, obtains the Workshop window object and, when it carries a
                // uiFragmentManager, switches it to the Decompose tab.
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MaterialGet);
                GameObject wndCommonObj = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_WorkShop);
                uiFragmentManager WndCommonCom = (null != wndCommonObj) ? wndCommonObj.GetComponent<uiFragmentManager>() : null;
                if (null != WndCommonCom)
                {
                    WndCommonCom.OnSwitchTab(TabType.Decompose);
                }
                break;
        }
    }
}
