/*
 * Drives a first-recharge reward page with three award cells and two button roots, one asking the
 * player to recharge and one to claim. Start makes activity 2 current and requests its detail
 * unless a ready copy already has IsShowNpc set. Update then polls that detail and the main role's
 * "IsRecharge" net property every frame: a change in the property triggers a new request, and a
 * ready detail flagged IsNewUpdate is consumed once by OnFreshPage. OnPageInit has to run before
 * the first refresh, since OnFreshPage walks m_AwardRoot.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiActivityFstRecharge : MonoBehaviour
{
	uiFstRechargeAwardCell[] m_AwardRoot;
	Transform m_WantRoot;
	Transform m_GetRoot;

	bool isPageInit = false;
	public void OnPageInit()
	{
		if (!isPageInit)
		{
			isPageInit = true;
			m_AwardRoot = new uiFstRechargeAwardCell[3];
			m_AwardRoot[0] = CMiscHelp.GetChildComponent<uiFstRechargeAwardCell>(transform, "gift1new");
			m_AwardRoot[1] = CMiscHelp.GetChildComponent<uiFstRechargeAwardCell>(transform, "gift2new");
			m_AwardRoot[2] = CMiscHelp.GetChildComponent<uiFstRechargeAwardCell>(transform, "gift3new");
			m_WantRoot = CMiscHelp.GetChildComponent<Transform>(transform, "BtnRoot/WantRoot");
			m_GetRoot = CMiscHelp.GetChildComponent<Transform>(transform, "BtnRoot/GetRoot");
		}
	}

	void Start()
	{
		CActivityManager.CurrentActivityID = 2;
		CActivityFstRechargeAward fstRechargeData = CActivityManager.CurrentActivityDetail as CActivityFstRechargeAward;

		if (fstRechargeData != null)
		{
			if (fstRechargeData.IsDataReady)
			{
				// Only a ready detail with IsShowNpc set skips the request; a detail that is not
				// ready or not present always asks again.
				if (!fstRechargeData.IsShowNpc)
				{
					CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
				}
			}
			else
			{
				CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
			}
		}
		else
		{
			CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
		}
	}

	public void OnPageShow()
	{
	
	}

	float m_recharge = 0f;
	void  Update()
	{
		CActivityFstRechargeAward fstRechargeData = CActivityManager.CurrentActivityDetail as CActivityFstRechargeAward;
		if (fstRechargeData == null)
			return;
	
		// m_recharge remembers the last "IsRecharge" value seen, so a request goes out only when
		// it changes, for example from 0 to 1 after paying.
		if (m_recharge != IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f))
		{
			m_recharge = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f);
			CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
		}
		if (fstRechargeData.IsDataReady && fstRechargeData.IsNewUpdate)
		{
			fstRechargeData.IsNewUpdate = false;
			OnFreshPage(fstRechargeData);
		}
	}

	void OnFreshPage(CActivityFstRechargeAward activityData)
	{
		if (activityData == null)
			return;

		for (int i = 0; i < m_AwardRoot.Length; i++)
		{
			if (m_AwardRoot [i] == null)
				continue;
			m_AwardRoot [i].SetData(activityData.GetAwardByIndex(i));
		}
		if (m_WantRoot == null || m_GetRoot == null)
			return;

		// Three outcomes: not recharged shows the want root; recharged with state 1 hides both;
		// recharged with any other state shows the get root.
		if (IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f) > 0)
		{
			if (activityData.GetState() == 1)
			{
				CMiscHelp.SetActive(m_WantRoot, false);
				CMiscHelp.SetActive(m_GetRoot, false);
			}
			else
			{
				CMiscHelp.SetActive(m_WantRoot, false);
				CMiscHelp.SetActive(m_GetRoot, true);

			}
		}
		else
		{
			CMiscHelp.SetActive(m_WantRoot, true);
			CMiscHelp.SetActive(m_GetRoot, false);
		}
		// Syncing here keeps Update from requesting again for a value the page already shows.
		m_recharge = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0f);
	}

	void OnClickAccept()
	{
		if (m_WantRoot == null || m_GetRoot == null)
			return;

		// The action is read back from which root is visible, so it follows the last OnFreshPage
		// or the local hiding below.
		if (m_WantRoot.gameObject.activeInHierarchy == false && m_GetRoot.gameObject.activeInHierarchy == true)
		{
			CActivityManager.GetInstance().AcceptAward();
			CMiscHelp.SetActive(m_WantRoot, false);
			CMiscHelp.SetActive(m_GetRoot, false);
		}
		else if (m_WantRoot.gameObject.activeInHierarchy == true && m_GetRoot.gameObject.activeInHierarchy == false)
		{
			if (!CurrencyGetManager.CanDo(enumCurrencyType.DIAMOND))
				return;

			CInputStatistics.Increase(SIT.AddDiamond);
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
		}
	}
}
