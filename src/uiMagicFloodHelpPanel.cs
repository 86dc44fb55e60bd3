/*
 * Shows a three-step help page for the flood feature. OnPageInit binds the close button and two
 * labels for each step. OnPageShow then fills both labels of a step from the same localized key,
 * "MagicFloodHelpStep1" to "MagicFloodHelpStep3". Clicking the background button hides the page
 * through the window controller by its page id.
 */
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

public class uiMagicFloodHelpPanel : IMonoBase
{
    private UILabel stepLabel1_1;
    private UILabel stepLabel1_2;
    private UILabel stepLabel2_1;
    private UILabel stepLabel2_2;
    private UILabel stepLabel3_1;
    private UILabel stepLabel3_2;

    /// <summary>
    /// Binds the labels that OnPageShow writes; OnPageShow uses them without null checks, so this
    /// has to run first.
    /// </summary>
    public override void OnPageInit()
    {
        BindBtnClk("uiRootBoth/helpPanelBG/BG 1",OnCloseBtn);
        stepLabel1_1 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step1/Label");
        stepLabel1_2 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step1/Label 1");
        stepLabel2_1 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step2/Label");
        stepLabel2_2 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step2/Label 1");
        stepLabel3_1 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step3/Label");
        stepLabel3_2 = CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/step3/Label 1");
    }

    public override void OnPageShow()
    {
        /// in this page, one text + color use two label to be compare
        stepLabel1_1.text = CTextHelp.GetInstance().GetText("MagicFloodHelpStep1", "");
        // Both labels of a step always get identical text, so they stay in sync.
        stepLabel1_2.text = CTextHelp.GetInstance().GetText("MagicFloodHelpStep1", "");
        stepLabel2_1.text = CTextHelp.GetInstance().GetText("MagicFloodHelpStep2", "");
        stepLabel2_2.text = CTextHelp.GetInstance().GetText("MagicFloodHelpStep2", "");
        stepLabel3_1.text = CTextHelp.GetInstance().GetText("MagicFloodHelpStep3", "");
        stepLabel3_2.text = CTextHelp.GetInstance().GetText("MagicFloodHelpStep3", "");
    }

    void OnCloseBtn(GameObject go)
    {
        // Hides by page id rather than deactivating the object directly.
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_MagicWorkShopFloodHelp);
    }
}
