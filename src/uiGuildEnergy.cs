/*
 * Shows the purchase dialog for extra guild challenge attempts on the boss currently selected in
 * the challenge manager. Each frame it reads that boss's info again and refreshes the label for
 * remaining purchases and the price label. Confirming sends a buy request for the same boss id and
 * hides the page, while closing only hides it.
 */
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

public class uiGuildEnergy : IMonoBase
{
    private UILabel m_leftBuyCount;
    private UILabel m_price;

    public override void OnPageInit()
    {
        m_leftBuyCount = CMiscHelp.GetChildComponent<UILabel>(transform, "root/Panel/Title/jinritxt");
        m_price = CMiscHelp.GetChildComponent<UILabel>(transform, "root/Panel/neirong/txt03");

        BindBtnClk("root/Panel/neirong/btnOK", OnClkSubmit);
        BindBtnClk("root/Panel/btnClose", OnClkClosePage);

        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void Update()
    {
        var data =
            CNewGuildChallengeManager.GetInstance().RequestChallInfoByBossID(
                CNewGuildChallengeManager.GetInstance().CDataBossID.Data);

        // Until the boss info has arrived, the labels keep whatever text they held before, so a
        // new page can briefly show stale or template text.
        if (null != data)
        {
            m_leftBuyCount.text = string.Format(CTextHelp.GetInstance().GetText("Energy_Wnd_Title_Desc"),
                data.LeftBuyCount);

            m_price.text = data.BuyPrice.ToString();
        }
    }

    private void OnClkSubmit(GameObject go)
    {
        CNewGuildChallengeManager.GetInstance().RequestBuyGuildChallengeCount(
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data);

        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_GuildEnergy);
    }

    private void OnClkClosePage(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_GuildEnergy);
    }

}
