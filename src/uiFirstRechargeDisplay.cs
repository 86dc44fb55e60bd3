/*
 * Shows a page over the main UI. While it is shown, the UI camera and its input are turned off,
 * the shared top bar is hidden and the DanceScoreRole avatar is moved to this page's AvatarCenter.
 * Hiding the page turns these back on and moves the avatar to the UI camera's own AvatarCenter.
 * Clicking the background refreshes the shop and hides the page.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiFirstRechargeDisplay  : IMonoBase
{
	GameObject m_topUi;

	Transform m_AvatarCenter;
	Transform m_MainAvatarCenter;

	/// <summary>
	/// Raises the page initialize event.
	/// </summary>
	public override void OnPageInit()
	{
		m_AvatarCenter = CMiscHelp.GetChildComponent<Transform>(transform, "AvatarCenter");

		Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
		m_MainAvatarCenter = uiCamera == null ? null : uiCamera.transform.Find("AvatarCenter");

		// 绑定
		BindBtnClk("uiRootBoth/uiRootBoth-BG/bg", OnClkBG);

		CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
	}

	public override void OnPageShow()
	{
		ZaldaDor.IHelp.GetUICamera().enabled = false;
		ZaldaDor.IHelp.GetUICamera().GetComponent<UICamera>().enabled = false;

		ScenePersonalMainPage mainPage = ZaldaDor.IHelp.GetUICamera().GetComponent<ScenePersonalMainPage>();
		if( mainPage!= null)
		{
			// If the main page component is missing, m_topUi keeps its previous value, and
			// OnPageHide re-enables that same object.
			m_topUi = mainPage.m_WndTopShared; 
		}
		CMiscHelp.SetActive(m_topUi,false);


		
		DanceScoreRole role = GameObject.FindObjectOfType<DanceScoreRole>();
		if(role != null)
		{
			role.ShowAvatarInPos( m_AvatarCenter);
		}
	}

	
	/// <summary>
	/// Raises the page hide event.
	/// </summary>
	public override void OnPageHide()
	{
		base.OnDestroy ();

		ZaldaDor.IHelp.GetUICamera().enabled = true;
		ZaldaDor.IHelp.GetUICamera().GetComponent<UICamera>().enabled = true;

		CMiscHelp.SetActive(m_topUi,true);

		DanceScoreRole role = GameObject.FindObjectOfType<DanceScoreRole>();
		if(role != null)
		{
			role.ShowAvatarInPos( m_MainAvatarCenter);

			CMiscHelp.SetActive(m_MainAvatarCenter, true);
		}
	}

	/// <summary>
	/// Raises the clk bg event.
	/// </summary>
	/// <param name="go">Go.</param>
	void OnClkBG(GameObject go)
	{

		CShopManager.GetInstance().Refresh();
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FirstRechargeDisplay);
	}
}
