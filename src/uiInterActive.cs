/*
 * Lists interaction actions in two horizontal lists, the first filled with actions for
 * enumMemberLevel.None and the second with Silver actions, and hides the page from its close
 * button.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiInterActive : IMonoBase {
	private DMListView m_activeList1;
	private DMListView m_activeList2;
	
	public override void OnPageInit()
	{
		// OnPageInit must run before OnPageShow, which uses both lists.
		m_activeList1 = CMiscHelp.GetChildComponent<DMListView>(transform, "List1");
		m_activeList2 = CMiscHelp.GetChildComponent<DMListView>(transform, "List2");
		m_activeList1.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
		m_activeList2.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
		
		BindBtnClk("uiRootMin/CloseButton", OnCloseBtn);
	}
	
	public override void OnPageShow()
	{
		int count = CInteractiveConfig.GetInstance().GetActionCout(enumMemberLevel.None);
		// SetCount sizes the list before the loop, and each child row is expected to carry a
		// uiActiveItem; rows whose action data is null are left as they were.
		m_activeList1.SetCount(count);
		for (int i = 0; i < count; i++)
		{
			ActionInfo item = CInteractiveConfig.GetInstance().GetActionData(enumMemberLevel.None, i);
			if (item != null)
			{
				m_activeList1.GetChild(i).GetComponent<uiActiveItem>().SetItem(item);
			}
		}
		
		//sliver
		count = CInteractiveConfig.GetInstance().GetActionCout(enumMemberLevel.Silver);
		m_activeList2.SetCount(count);
		for (int i = 0; i < count; i++)
		{
			ActionInfo item = CInteractiveConfig.GetInstance().GetActionData(enumMemberLevel.Silver, i);
			if (item != null)
			{
				m_activeList2.GetChild(i).GetComponent<uiActiveItem>().SetItem(item);
			}
		}
	}
	
	private void OnCloseBtn(GameObject go)
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_InterActive);
	}
	
}
