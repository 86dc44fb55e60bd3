/*
 * Lottery selection menu with two entries and a close area, each bound to a button in OnPageInit.
 * The fruit machine page opens only when its controller is enabled. The treasure entry switches
 * the cost type to diamonds, requests jackpot data for that type and shows its page.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class uiLotteryWndSelect : IMonoBase
{
    public override void OnPageInit()
    {
        BindBtnClk("uiRootMin/button/button1", OnBtnShuiGuoji);
        BindBtnClk("uiRootMin/button/button2", OnBtnDuoBao);
        BindBtnClk("uiRootBoth/bg", OnBtnClose);
    }

    void OnBtnShuiGuoji(GameObject go)
    {
        if (CFruitMachineCtrllor.GetInstance().IsEnable)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FruitMachine);
        }
    }

    void OnBtnDuoBao(GameObject go)
    {
        // The cost type is set before the request because the request sends it as an int.
        // uiLotteryAward and uiLotteryResult also read it later to pick sprites and titles.
        CLotteryNew.GetInstance().costType = CLotteryNew.enumLotteryCostType.enumLotteryCostType_Diamond;
        CLotteryNew.GetInstance().RequestJackpotData((int)CLotteryNew.GetInstance().costType);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Indiana);
    }

    void OnBtnClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_LotterySelect);
    }

    public override void OnPageShow()
    {

    }

    public override void OnPageHide()
    {

    }
}
