/*
 * Shows the family ping requests held by the family manager and lets the player accept them.
 * Update polls the ping data's change flag each frame and rebuilds the title and the horizontal
 * list only when the flag is set. Confirm hands the requests back to the manager and closes the
 * page; close only hides it.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiFamilyPingList : IMonoBase
{
    DMListView m_pingList;
    UILabel m_title;
    public override void OnPageInit()
    {
        m_pingList = (DMListView)transform.Find("List1").GetComponent<DMListView>();
        m_title = (UILabel)transform.Find("uiRootMin/root/title").GetComponent<UILabel>();

        BindBtnClk("uiRootMin/root/btnclose", OnClose);
        BindBtnClk("uiRootMin/root/btn", OnConfirm);
    }

    public override void OnPageShow()
    {
        // Registering for per-frame updates is what makes Update run while the page is shown.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
        m_pingList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
    }

    public override void Update()
    {
        if (ZaldaDor.Logic.CFamilyManager.GetInstance().GetPingData()._bChange == true)
        {
            // The flag is cleared first so the rebuild runs once per change. With 3 entries, the
            // list gets 3 children indexed 0 to 2, and the first one is activated.
            ZaldaDor.Logic.CFamilyManager.GetInstance().GetPingData()._bChange = false;
            m_title.text = string.Format(ZaldaDor.Framework.Misc.CTextHelp.GetInstance().GetText("PingRequestTitle"), ZaldaDor.Logic.CFamilyManager.GetInstance().GetPingData()._name);
            int count = ZaldaDor.Logic.CFamilyManager.GetInstance().GetPingData()._pingList.Count;
            m_pingList.SetCount(count);
            for (int i = 0; i < count; ++i)
            {
                m_pingList.GetChild(i).GetComponent<uiFamilyPingitem>().SetIndex(i);
            }
            m_pingList.SetActive(0);
        }
    }

    void OnConfirm(GameObject go)
    {
        ZaldaDor.Logic.CFamilyManager.GetInstance().ConfirmPingData();
        ZaldaDor.Logic.CWndController.GetInstance().HideUI(ZaldaDor.Logic.enumPersonPage.PersonPage_FamilyPing);
    }

    void OnClose(GameObject go)
    {
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FamilyPing);
    }
}
