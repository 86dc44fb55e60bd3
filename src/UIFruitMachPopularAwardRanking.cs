/*
 * Shows the popularity prize ranking. Init finds the list view, binds the close button under
 * uiRootMin and watches the controller's prize data. Each time the page is shown it asks the
 * controller for the prize list, and each data change sets the list's count to the new total.
 * OnDestroy removes the watcher before the base cleanup runs.
 */
using UnityEngine;

using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class UIFruitMachPopularAwardRanking : IMonoBase
{
    //LogicCode
    private DMListView awardList;

    //LogicCode
    public override void OnPageInit()
    {
        awardList = CMiscHelp.GetChildComponent<DMListView>(gameObject.transform, "list"); 
        this.BindBtnClk("uiRootMin/closeButton", this.OnClkBtn);

        // This watcher is removed in OnDestroy, like the one in the order page.
        CFruitMachineIntegralMallCtrllor.GetInstance().GetFMPoPrizeData().AddWatcher(this.OnChangedAll);

    }

    //LogicCode
    public override void OnDestroy()
    {
        CFruitMachineIntegralMallCtrllor.GetInstance().GetFMPoPrizeData().RemoveWatcher(this.OnChangedAll);
        base.OnDestroy();
    }

    //LogicCode
    public override void OnPageShow()
    {
        CFruitMachineIntegralMallCtrllor.GetInstance().RequestFMPopularityPrizeList();
    }

    private void OnChangedAll(IEventBase evt)
    {
        // Skips the update when no child named "list" was found at init.
        if (awardList != null)
        {
            int count = CFruitMachineIntegralMallCtrllor.GetInstance().GetFMPoPrizeData().GetCount();
            awardList.SetCount(count);
        }
    }

    //LogicCode
    private void OnClkBtn(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        switch (go.name)
        {
            // The case matches go.name, which is the button's own name and not the full bound path
            // "uiRootMin/closeButton".
            case "closeButton":

                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruiMachinePopAward);

                break;
        }
    }

    //LogicCode
    public override void OnPageHide()
    {
    }
}
