/*
 * Shows the help page for upgrading. It works like the flood help panel but has only two steps.
 * OnPageInit binds the close button and two labels for each step. OnPageShow fills both labels of
 * a step from one localized key, and the close button hides the page by its id.
 */
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

public class uiMagicUpgradeHelpPanel : IMonoBase
{
    private UILabel stepLabel1_1;
    private UILabel stepLabel1_2;
    private UILabel stepLabel2_1;
    private UILabel stepLabel2_2;

    /// <summary>
    /// Must run before OnPageShow, which writes these labels without checking for null.
    /// </summary>
    public override void OnPageInit()
    {
        BindBtnClk("uiRootBoth/helpPanelBG/BG 1", OnCloseBtn);
        stepLabel1_1 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step1/Label");
        stepLabel1_2 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step1/Label 1");
        stepLabel2_1 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step2/Label");
        stepLabel2_2 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step2/Label 1");
    }

    public override void OnPageShow()
    {
        /// in this page, one text + color use two label to be compare
        stepLabel1_1.text = CTextHelp.GetInstance().GetText("MagicUpgradeHelpStep1", "");
        // Each pair gets the same localized string, so both labels always show the same text.
        stepLabel1_2.text = CTextHelp.GetInstance().GetText("MagicUpgradeHelpStep1", "");
        stepLabel2_1.text = CTextHelp.GetInstance().GetText("MagicUpgradeHelpStep2", "");
        stepLabel2_2.text = CTextHelp.GetInstance().GetText("MagicUpgradeHelpStep2", "");
    }

    void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MagicWorkShopUpgradeHelp);
    }
}
