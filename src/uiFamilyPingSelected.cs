/*
 * Asks the player to pick one of two family types offered in the family manager's selected data,
 * then sends the choice back. Showing the page fills the title and both option labels and
 * preselects the first option. Each option button stores that option's type value and moves the
 * marker, and confirm passes the stored value to the manager before hiding the page.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

class uiFamilyPingSelected : IMonoBase
{
    GameObject[] paywayPoints;
    UILabel[] nameLabel;
    UILabel title;
    /// <summary>
    /// Holds the type value of the chosen option, taken from _selectType1 or _selectType2, not the
    /// 0 or 1 marker index.
    /// </summary>
    int selectedPos;
    public override void OnPageInit()
    {
        paywayPoints = new GameObject[2];
        paywayPoints[0] = CMiscHelp.GetChildGameObject(transform, "uiRootMin/Infor/paywayroot/point1");
        paywayPoints[1] = CMiscHelp.GetChildGameObject(transform, "uiRootMin/Infor/paywayroot/point2");

        nameLabel = new UILabel[2];
        nameLabel[0] = CMiscHelp.GetChildGameObject(transform, "uiRootMin/Infor/paywayroot/label1").GetComponent<UILabel>();
        nameLabel[1] = CMiscHelp.GetChildGameObject(transform, "uiRootMin/Infor/paywayroot/label2").GetComponent<UILabel>();

        title = CMiscHelp.GetChildGameObject(transform, "uiRootMin/Infor/LabelAsk").GetComponent<UILabel>();

        BindBtnClk("uiRootMin/cancelButton", OnCloseBtn);
        BindBtnClk("uiRootMin/confirmButton", OnConfirmBtn);
        BindBtnClk("uiRootMin/Infor/paywayroot/point1BT", OnClickFirst);
        BindBtnClk("uiRootMin/Infor/paywayroot/point2BT", OnClickSecond);
    }

    public override void OnPageShow()
    {
        title.text = string.Format(CTextHelp.GetInstance().GetText("PingSelectTitle", ""), CFamilyManager.GetInstance().m_selectedData._name);
        nameLabel[0].text = CTextHelp.GetInstance().GetText("familyName_" + CFamilyManager.GetInstance().m_selectedData._selectType1, "");
        nameLabel[1].text = CTextHelp.GetInstance().GetText("familyName_" + CFamilyManager.GetInstance().m_selectedData._selectType2, "");

        // Called with null so that every showing starts with the first option chosen, even if the
        // second was picked last time.
        OnClickFirst(null);
    }

    void OnCloseBtn(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FamilySelectType);
    }

    void OnConfirmBtn(GameObject go)
    {
        CFamilyManager.GetInstance().OnConfirmSelected(selectedPos);
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FamilySelectType);
    }

    void OnClickFirst(GameObject go)
    {
        selectedPos = CFamilyManager.GetInstance().m_selectedData._selectType1;
        SetPayWayPointActive(0);
    }

    void OnClickSecond(GameObject go)
    {
        selectedPos = CFamilyManager.GetInstance().m_selectedData._selectType2;
        SetPayWayPointActive(1);
    }

    void SetPayWayPointActive(int id)
    {
        // All markers are turned off before the one at id is turned on, so exactly one shows; id
        // must be 0 or 1 to fit the two-slot array.
        for (int i = 0; i < paywayPoints.Length; ++i)
        {
            paywayPoints[i].SetActive(false);
        }
        CMiscHelp.SetActive(paywayPoints[id], true);
    }
}
