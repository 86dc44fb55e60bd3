/*
 * Shows the player's order list. Init binds the close button, finds the list view and registers a
 * watcher on the mall controller's order data, so each change sets the list's item count to the
 * new total. OnDestroy removes that watcher, and the close button hides this page through the
 * window controller.
 */
using UnityEngine;

using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class UIFruitMachMyOrder : IMonoBase
{
    //LogicCode
    private DMListView orderList;

    //LogicCode
    public override void OnPageInit()
    {
        this.BindBtnClk("closeButton", this.OnClkBtn);
        orderList = CMiscHelp.GetChildComponent<DMListView>(base.gameObject.transform, "list");  

        // The watcher is registered after orderList is found, because OnChangedAll uses orderList
        // without a null check.
        CFruitMachineIntegralMallCtrllor.GetInstance().GetMyEntityOrderData().AddWatcher(this.OnChangedAll);

    }

    //LogicCode
    public override void OnDestroy()
    {
        base.OnDestroy();

        CFruitMachineIntegralMallCtrllor.GetInstance().GetMyEntityOrderData().RemoveWatcher(this.OnChangedAll);
    }

    //LogicCode
    public override void OnPageShow()
    {
    }

    private void OnChangedAll(IEventBase evt)
    {
            int count = CFruitMachineIntegralMallCtrllor.GetInstance().GetMyEntityOrderData().GetCount();
            orderList.SetCount(count);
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
            case "closeButton":

                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruiMachineMyOrder);

                break;
        }
    }

    //LogicCode
    public override void OnPageHide()
    {
    }
}
