/*
 * Runs the server choice page. Each time it is enabled it asks for a server state refresh and
 * raises CServerChoice's change flag. Update rebuilds the list from CServerChoice whenever that
 * flag is set, clearing it first. Confirming proceeds only once a server id has been selected; it
 * then flags the selection, saves the account manager and returns to the login main page.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiServerChoice : MonoBehaviour
{
	private DMListView m_ServerList;

	public void OnPageInit()
	{
		m_ServerList = transform.Find("serverList").GetComponent<DMListView>();
		m_ServerList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
	}

	private void OnEnable()
	{
		logicServerList.GetInstance().RefreshServerState();
		// Raising the flag here makes the next Update rebuild the list even if nothing else
		// changed.
		CServerChoice.GetInstance().IsServerInfoChanged = true;
	}

	private void Update()
	{
		if (CServerChoice.GetInstance().IsServerInfoChanged)
		{
			CServerChoice.GetInstance().IsServerInfoChanged = false;
			_InitList();
		}
	}

	private void OnClkOk()
	{
		if (string.IsNullOrEmpty(CServerChoice.GetInstance().selectedServerID))
		{
			return;
		}

		CServerChoice.GetInstance().IsSelectionChanged = true;
		IHelp.GetAccManager().Save();

		OnClkClose();
	}

	private void OnClkClose()
	{
		// Finds the login panel by its full scene path; if the panel or its component is missing,
		// closing does nothing.
		GameObject loginPanel = GameObject.Find("UI Root (2D)/Camera/Panel");
		logicLogin_main_page login = loginPanel != null ? loginPanel.GetComponent<logicLogin_main_page>() : null;
		if (null != login)
		{
			login.ChangePage(logicLogin_main_page.emPage.em_Page_Main);
		}
	}

	private void _InitList()
	{
		int count = CServerChoice.GetInstance().GetServerCount();
		// The list is sized to the server count before each child at index 0 to count-1 receives
		// its ServerInfo.
		m_ServerList.SetCount(count);

		for (int i = 0; i < count; ++i)
		{
			m_ServerList.GetChild(i).GetComponent<uiSreverChoiceItem>().SetData(CServerChoice.GetInstance().GetServerInfoByIndex(i));
		}
	}
}
